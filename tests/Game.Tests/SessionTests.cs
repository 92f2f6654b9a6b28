using System;
using System.IO;
using CoreTaf.Game;
using GALNOTIA.Session;
using Utility.Levels;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The session on the PC platform: its default user, the settings and the player profile with
    /// its achievements, saved under the test's folder.
    /// </summary>
    public class SessionTests : EngineTest
    {
        public SessionTests()
        {
            // DefaultUser computes its folder once per process, so each test points it at its own.
            DefaultUser.PATH = tempFolder + Path.DirectorySeparatorChar;
            // Achievements and statistics subscribed in earlier tests would otherwise receive this
            // test's events.
            GameEvent.RemoveAllListeners();
            GameManager.Profile = null;
        }

        /// <summary>
        /// The managers scene's shipped ItemManager.
        /// </summary>
        private static void CreateItemManager()
        {
            UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Managers/ItemManager"));
        }

        private static PlayerProfile RequestProfile()
        {
            PlayerProfile requested = null;
            Session.RequestPlayerProfile(profile => requested = profile);
            return requested;
        }

        private static T GetAchievement<T>(PlayerProfile profile) where T : AchievementBase
        {
            return (T)profile.Achievements.Achievements.Find(achievement => achievement is T);
        }

        [Fact]
        public void SessionStartsWithTheDefaultUserAndDefaultSettings()
        {
            Session.OnStart();

            Assert.True(Session.IsReady);
            Assert.True(Settings.IsInitialized);
            Assert.Equal(0.7f, Settings.MusicVolume);
        }

        [Fact]
        public void ChangedSettingsSaveToTheFileAndReadBackWhileADamagedFileGivesDefaults()
        {
            Session.OnStart();
            Settings.MusicVolume = 0.25f;
            Settings.SetVariable(Settings.VariableKey.BATTLE_HEALTH, 4);
            Settings.Save();

            // OnStart reads the settings file from disk again.
            Session.OnStart();
            Assert.Equal(0.25f, Settings.MusicVolume);
            Assert.Equal(4, Settings.GetVariable(Settings.VariableKey.BATTLE_HEALTH, 1));

            // A truncated file must not block the session; it falls back to the default volume of
            // 0.7.
            File.WriteAllText(Path.Combine(tempFolder, Settings.FILENAME), "{ \"musicVolume\": ");
            Session.OnStart();
            Assert.True(Session.IsReady);
            Assert.Equal(0.7f, Settings.MusicVolume);
        }

        [Fact]
        public void ARunIsCountedIntoTheProfileWhichSavesAndLoads()
        {
            CreateItemManager();
            Session.OnStart();
            PlayerProfile profile = RequestProfile();
            Assert.Same(Session.Profile, profile);

            GameManager.Profile = profile;
            profile.BeginRun();
            profile.Run.SetLoadout(new System.Collections.Generic.List<ItemType> { ItemType.MEMENTO });
            new EnemyEvent(EnemyType.Bandit, WeaponType.Colt).Dispatch();
            // Ten frames of 0.5 s give a run duration of 5 s.
            Headless.Frames(10, 0.5f);
            Assert.Equal(5f, profile.Run.Duration, 3);
            profile.EndRun();
            // After EndRun, more frames leave the duration at 5 s.
            Headless.Frames(2, 0.5f);
            Assert.Equal(5f, profile.Run.Duration, 3);

            // A restart reads the profile back from its file, so a new instance is returned.
            Session.OnStart();
            PlayerProfile loaded = RequestProfile();
            Assert.NotSame(profile, loaded);
            Assert.Equal(1, loaded.Statistics.Enemies.GetEnemyDefeatedCount(EnemyType.Bandit));
            Assert.Equal(1, loaded.Statistics.Enemies.GetWeaponKillCount(WeaponType.Colt));
            // A fresh profile already holds 3 unlocked achievements, as the cleared and damaged
            // cases show, so the Bandit kill adds none.
            Assert.Equal(3, loaded.Achievements.UnlockedAchievements.Count);
        }

        [Fact]
        public void AClearedOrDamagedProfileStartsOverWithTheDefaultLoadout()
        {
            CreateItemManager();
            new GameObject("Persistent").AddComponent<PersistentUI>();
            Session.OnStart();
            PlayerProfile profile = RequestProfile();
            GameManager.Profile = profile;
            profile.BeginRun();
            new EnemyEvent(EnemyType.BossRanch, WeaponType.None).Dispatch();
            // Defeating the ranch boss unlocks a fourth achievement.
            Assert.Equal(4, profile.Achievements.UnlockedAchievements.Count);

            profile.Clear();
            Assert.Equal(0, profile.Statistics.Enemies.GetTotalDefeatedCount());
            // Clear zeroes the statistics and falls back to the 3 a fresh profile starts with.
            Assert.Equal(3, profile.Achievements.UnlockedAchievements.Count);
            Session.OnStart();
            Assert.Equal(0, RequestProfile().Statistics.Enemies.GetTotalDefeatedCount());

            // An unreadable profile file gives a fresh profile instead of an error.
            File.WriteAllText(Path.Combine(tempFolder, PlayerProfile.FILENAME), "not json");
            Session.OnStart();
            Assert.Equal(3, RequestProfile().Achievements.UnlockedAchievements.Count);
        }

        [Fact]
        public void AGameEventDuringARunUnlocksItsAchievementWhoseItemShowsUp()
        {
            CreateItemManager();
            var persistent_ui = new GameObject("Persistent").AddComponent<PersistentUI>();
            var popup_object = new GameObject("AchievementPopup");
            // Unity runs a component's activation callbacks only when its object becomes active,
            // so the popup's fields are set first.
            popup_object.SetActive(false);
            var popup = popup_object.AddComponent<AchievementPopup>();
            popup.container = new GameObject("Container");
            popup.icon = new GameObject("Icon").AddComponent<Image>();
            popup.title = new GameObject("Title").AddComponent<Text>();
            popup.description = new GameObject("Description").AddComponent<Text>();
            popup_object.SetActive(true);
            persistent_ui.achievementPopup = popup;

            Session.OnStart();
            PlayerProfile profile = RequestProfile();
            GameManager.Profile = profile;
            // Adventure mode supplies the AdventureData whose luck the achievement watches.
            GameManager.Instance.Initialize(GameType.Adventure, new AdventureManager());
            profile.BeginRun();
            AdventureData.Instance.Reset();
            LuckyYou lucky_you = GetAchievement<LuckyYou>(profile);
            Assert.False(lucky_you.ItIsAchieved);

            PlayerData player_data = AdventureData.Instance.GetPlayerData(Player.ID.P1);
            // Reaching maximum luck unlocks LuckyYou at once, with no frame or dispatch in
            // between.
            player_data.Luck.Value = player_data.Luck.Maximum;

            Assert.True(lucky_you.ItIsAchieved);
            Assert.Contains(lucky_you, profile.Achievements.UnlockedAchievements);
            Assert.True(popup.container.activeSelf);
            profile.EndRun();

            Session.OnStart();
            var info_object = new GameObject("UnlockablesInfo");
            var info = info_object.AddComponent<UnlockablesInfo>();
            info.regularItemHeader = new GameObject("RegularHeader");
            info.regularItemList = new GameObject("RegularList");
            info.loadoutItemHeader = new GameObject("LoadoutHeader");
            info.loadoutItemList = new GameObject("LoadoutList");
            info.unlockedItemPrefab = new GameObject("Unlocked").AddComponent<Image>();
            // One frame lets UnlockablesInfo fill its lists.
            Headless.Frame();

            Assert.True(GetAchievement<LuckyYou>(Session.Profile).ItIsAchieved);
            Assert.Equal(4, info.loadoutItemList.transform.childCount);
            Assert.False(info.regularItemList.activeSelf);
        }

        [Fact]
        public void AchievementsListenOnlyDuringARunAndUnlockOnce()
        {
            CreateItemManager();
            new GameObject("Persistent").AddComponent<PersistentUI>();
            Session.OnStart();
            PlayerProfile profile = RequestProfile();
            GameManager.Profile = profile;
            DefeatBoss defeat_goat = (DefeatBoss)profile.Achievements.Achievements.Find(achievement => achievement.Id == AchievementId.DefeatEvilGoat);

            // No run has begun, so the achievement ignores this event.
            new EnemyEvent(EnemyType.BossEvilGoat).Dispatch();
            Assert.False(defeat_goat.ItIsAchieved);

            profile.BeginRun();
            // A listener that throws on one event leaves the dispatcher delivering the next ones.
            bool thrown = false;
            GameEvent.Dispatcher.AddListener(game_event => { if (!thrown) { thrown = true; throw new InvalidOperationException(); } });
            // The first listener's exception propagates out of Dispatch to the caller.
            Assert.Throws<InvalidOperationException>(() => new EnemyEvent(EnemyType.Bandit).Dispatch());
            new EnemyEvent(EnemyType.BossEvilGoat).Dispatch();
            Assert.True(defeat_goat.ItIsAchieved);
            // An achievement that is already unlocked reports false when unlocked again.
            Assert.False(defeat_goat.UnlockAchievement());
            Assert.Equal(4, profile.Achievements.UnlockedAchievements.Count);
            // Statistics counted both goat kills, including the one before the run that did not
            // unlock the achievement.
            Assert.Equal(2, profile.Statistics.Enemies.GetEnemyDefeatedCount(EnemyType.BossEvilGoat));
        }
    }
}
