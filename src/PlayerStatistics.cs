using System;
using UnityEngine;
using GALNOTIA.Session;

/// <summary>
/// What a profile saves: enemy and weapon counts, what carries over from the last run and the
/// unlocked achievement ids.
/// </summary>
[Serializable]
public class PlayerStatistics
{
    [SerializeField]
    private Stats_Enemies enemies = new Stats_Enemies();
    [SerializeField]
    private Stats_LastRun lastRun = new Stats_LastRun();
    [SerializeField]
    private AchievementStatistics achievements = new AchievementStatistics();

    public Stats_Enemies Enemies { get { return enemies; } }

    public Stats_LastRun LastRun { get { return lastRun; } }

    public AchievementStatistics Achievements { get { return achievements; } }

    /// <summary>
    /// Attaches the statistics to their user; a part missing from a saved file starts empty.
    /// </summary>
    public void Initialize(IUser user)
    {
        if (enemies == null)
        {
            enemies = new Stats_Enemies();
        }
        if (lastRun == null)
        {
            lastRun = new Stats_LastRun();
        }
        if (achievements == null)
        {
            achievements = new AchievementStatistics();
        }

        enemies.Initialize(user, null);
        achievements.Initialize(user, null);
    }
}
