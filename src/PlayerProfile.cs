using System;
using UnityEngine;
using Utility.JSON;
using GALNOTIA.Session;

/// <summary>
/// A user's progress: statistics and achievement unlocks saved through the user, the
/// achievements built from them, and the current run. Game events reach it before their
/// listeners.
/// </summary>
public class PlayerProfile
{
    public const string FILENAME = "profile.bs";

    private IUser user;
    private bool itIsInRun;

    public PlayerProfile(IUser user)
    {
        this.user = user;
        // A profile plays as the first player.
        Id = Player.ID.P1;
    }

    public Player.ID Id { get; private set; }

    /// <summary>
    /// The current or last run; never null after Initialize, so a game started without BeginRun
    /// reads an empty loadout.
    /// </summary>
    public PlayerRun Run { get; private set; }

    public PlayerStatistics Statistics { get; private set; }

    public PlayerAchievements Achievements { get; private set; }

    /// <summary>
    /// Loads the saved statistics through the user (defaults when there is no file or it cannot
    /// be read), then builds the achievements from them.
    /// </summary>
    public void Initialize()
    {
        Run = new PlayerRun();
        user.LoadJSON(FILENAME, OnLoadResult);
    }

    /// <summary>
    /// Forgets every statistic and unlock, rebuilds the achievements and saves. A running run
    /// goes on with the new achievements.
    /// </summary>
    public void Clear()
    {
        if (itIsInRun)
        {
            Achievements.OnRunEnd();
        }

        SetStatistics(new PlayerStatistics());

        if (itIsInRun)
        {
            Achievements.OnRunStart();
        }

        Save();
    }

    /// <summary>
    /// Starts a new run with an empty loadout; the achievements start listening. A run still
    /// going is ended first.
    /// </summary>
    public void BeginRun()
    {
        if (itIsInRun)
        {
            Achievements.OnRunEnd();
        }

        Run = new PlayerRun();
        itIsInRun = true;
        Achievements.OnRunStart();
    }

    /// <summary>
    /// Ends the run (its duration stops), records the gold and chickens the next run starts with,
    /// stops the achievements listening and saves. Does nothing outside a run.
    /// </summary>
    public void EndRun()
    {
        if (!itIsInRun)
        {
            return;
        }

        itIsInRun = false;
        Run.End();
        Statistics.LastRun.Record(AdventureData.Instance.Gold.Value, AdventureData.Instance.Chickens.Value);
        Achievements.OnRunEnd();
        Save();
    }

    /// <summary>
    /// Counts defeats into the statistics and hands platform events to the user.
    /// </summary>
    public void ProcessGameEvent(GameEvent game_event)
    {
        EnemyEvent enemy_event;
        if (game_event.TryCastTo(out enemy_event))
        {
            Statistics.Enemies.ProcessEnemyEvent(enemy_event);
        }

        if (game_event.IsPlatformEvent)
        {
            user.ProcessGameEvent(Run, game_event);
        }
    }

    /// <summary>
    /// Records the achievement as unlocked. Achievements call this as they are built, for earlier
    /// unlocks too; only a first unlock reaches the user's platform and is saved.
    /// </summary>
    public void UnlockAchievement(AchievementBase achievement)
    {
        Achievements.Unlock(achievement);

        if (Statistics.Achievements.UnlockAchievement(achievement))
        {
            user.UnlockAchievement(achievement.Id);
            Save();
        }
    }

    private void OnLoadResult(StorageActionResult result)
    {
        PlayerStatistics statistics = null;

        if (result.Succes)
        {
            try
            {
                statistics = new JSONReader().Deserialize<PlayerStatistics>(result.GetDataAsNoneEncodedString());
            }
            catch (Exception e)
            {
                Debug.LogWarning("Unable to load player profile: " + e.Message);
            }
        }

        SetStatistics(statistics ?? new PlayerStatistics());
    }

    private void SetStatistics(PlayerStatistics statistics)
    {
        Statistics = statistics;
        Statistics.Initialize(user);

        // The achievements read their unlocks from the statistics as they are built.
        Achievements = new PlayerAchievements(this);
        Achievements.Initialize();
    }

    private void Save()
    {
        var writer = new JSONWriter(true);
        writer.Serialize(Statistics);

        user.SaveJSON(FILENAME, writer.Text, OnSaveResult);
    }

    private void OnSaveResult(StorageActionResult result)
    {
        if (!result.Succes)
        {
            Debug.LogWarning("Unable to save player profile: " + result.Filename);
        }
    }
}
