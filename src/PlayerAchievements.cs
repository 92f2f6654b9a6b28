/*
 * Owns the full roster of achievements for one player profile, plus the list of those that are
 * unlocked. Initialize builds both lists, constructing each achievement with the profile, its Id,
 * name and description strings, and the item it rewards. Initialize has to run before OnRunStart
 * or OnRunEnd, because those loop over the roster. The run hooks pass run start and end to every
 * achievement in insertion order, which lets each one reset its per-run state. Unlock records an
 * achievement once per Id and reports whether it was new, while Reset clears only the unlocked
 * list.
 */
using System.Collections.Generic;
using UnityEngine;




public class PlayerAchievements
{
    /// <summary>
    /// Only stores the profile; both lists stay null until Initialize runs.
    /// </summary>
    public PlayerAchievements(PlayerProfile player_profile)
    {
        PlayerProfile = player_profile;
    }

    /// <summary>
    /// Set once by the constructor; every achievement built in Initialize receives this same
    /// profile.
    /// </summary>
    public PlayerProfile PlayerProfile { get; private set; }

    /// <summary>
    /// Holds every achievement in the order Initialize adds them, which is also the order the run
    /// hooks reach them.
    /// </summary>
    public List<AchievementBase> Achievements { get; private set; }

    /// <summary>
    /// Holds the achievements recorded through Unlock, with no duplicate Ids.
    /// </summary>
    public List<AchievementBase> UnlockedAchievements { get; private set; }

    /// <summary>
    /// Calling this again discards both lists and builds fresh achievement objects, so any earlier
    /// unlock records are dropped and the unlocked list starts empty.
    /// </summary>
    public void Initialize()
    {
        Achievements = new List<AchievementBase>();
        UnlockedAchievements = new List<AchievementBase>();

        #region Add Default Loadout Achievements

        // The three default loadout entries share the same name and description strings and differ
        // only by Id and rewarded item.
        Achievements.Add(new DefaultLoadout(PlayerProfile, AchievementId.Memento, "ACHIEVEMENT LOADOUT DEFAULT", "ACHIEVEMENT LOADOUT DEFAULT DESCRIPTION", ItemType.MEMENTO));
        Achievements.Add(new DefaultLoadout(PlayerProfile, AchievementId.Locket, "ACHIEVEMENT LOADOUT DEFAULT", "ACHIEVEMENT LOADOUT DEFAULT DESCRIPTION", ItemType.LOCKET));
        Achievements.Add(new DefaultLoadout(PlayerProfile, AchievementId.Perfume, "ACHIEVEMENT LOADOUT DEFAULT", "ACHIEVEMENT LOADOUT DEFAULT DESCRIPTION", ItemType.PERFUME));

        #endregion

        // Each DefeatBoss entry pairs its reward with a boss enemy type; for example,
        // DefeatEvilGoat pairs LARGE_POUCH with EnemyType.BossEvilGoat.
        Achievements.Add(new DefeatBoss(PlayerProfile, AchievementId.DefeatEvilGoat,      "ACHIEVEMENT BROUGHT A BOMB",     "ACHIEVEMENT BROUGHT A BOMB DESCRIPTION",     ItemType.LARGE_POUCH,    EnemyType.BossEvilGoat));
        Achievements.Add(new DefeatBoss(PlayerProfile, AchievementId.DefeatAshBurnham,   "ACHIEVEMENT BURNT TO ASHES",     "ACHIEVEMENT BURNT TO ASHES DESCRIPTION",     ItemType.GUN_POWDER,     EnemyType.BossRanch));
        Achievements.Add(new DefeatBoss(PlayerProfile, AchievementId.DefeatRoscoeCopperpot, "ACHIEVEMENT CANT TOUCH THIS",     "ACHIEVEMENT CANT TOUCH THIS DESCRIPTION",    ItemType.DOWSING_ROD,    EnemyType.BossGolddigger));
        Achievements.Add(new DefeatBoss(PlayerProfile, AchievementId.DefeatElSkullo,     "ACHIEVEMENT MEXICAN SHOWDOWN",   "ACHIEVEMENT MEXICAN SHOWDOWN DESCRIPTION",   ItemType.SPURS,          EnemyType.Boss2));
        Achievements.Add(new DefeatBoss(PlayerProfile, AchievementId.DefeatBigBertha,    "ACHIEVEMENT OLD ROMANCE",        "ACHIEVEMENT OLD ROMANCE DESCRIPTION",        ItemType.CLOVER,         EnemyType.BossBigBertha));
        Achievements.Add(new DefeatBoss(PlayerProfile, AchievementId.DefeatDrakShaman,   "ACHIEVEMENT BACK TO THE GRAVE",   "ACHIEVEMENT BACK TO THE GRAVE DESCRIPTION",  ItemType.SPIRIT_BONE,    EnemyType.BossShaman));

        Achievements.Add(new OCD(PlayerProfile,                                          AchievementId.OCD,               "ACHIEVEMENT OCD",                                "ACHIEVEMENT OCD DESCRIPTION",                 ItemType.BROOM));

        Achievements.Add(new NoMistakes(PlayerProfile,                                   AchievementId.NoMistakes,        "ACHIEVEMENT_NO_MISTAKES",                        "ACHIEVEMENT_NO_MISTAKES_DESCRIPTION",        ItemType.DEAD_MAN_WALKING));
        Achievements.Add(new NoChainNoGain(PlayerProfile,                                AchievementId.NoChainNoGain,     "ACHIEVEMENT_NO_CHAIN_NO_GAIN",                   "ACHIEVEMENT_NO_CHAIN_NO_GAIN_DESCRIPTION",   ItemType.LONGER_BOMB_FUSE));

        Achievements.Add(new PiggieBank(PlayerProfile,                                   AchievementId.PiggieBank,        "ACHIEVEMENT_PIGGIE_BANK",                        "ACHIEVEMENT_PIGGIE_BANK_DESCRIPTION",        ItemType.WIFEWILL));
        Achievements.Add(new DefeatAllBosses(PlayerProfile,                              AchievementId.GottaCatchMAll,    "ACHIEVEMENT_DEFEAT_BOSSES",                      "ACHIEVEMENT_DEFEAT_BOSSES_DESCRIPTION",      ItemType.GOLDEN_SAFE));

        // The two Ending entries share a class and differ only by Id, strings and reward.
        Achievements.Add(new Ending(PlayerProfile,                                       AchievementId.HaveMercy,         "ACHIEVEMENT_MERCY",                              "ACHIEVEMENT_MERCY_DESCRIPTION",              ItemType.LEGENDARY_HAT));
        Achievements.Add(new Ending(PlayerProfile,                                       AchievementId.ADishBestServedCold, "ACHIEVEMENT_REVENGE",                          "ACHIEVEMENT_REVENGE_DESCRIPTION",            ItemType.LEGENDARY_GUNS));

        #region Loadout Achievements

        // Constructors here receive the profile and may read its statistics right away, as
        // Pistolero and TheBombslinger do.
        Achievements.Add(new NukeDukem(PlayerProfile,                                    AchievementId.NukeDukem,         "ACHIEVEMENT_NUKE_DUKEM",                         "ACHIEVEMENT_NUKE_DUKEM_DESCRIPTION",          ItemType.LOADOUT_NUCLEAR));
        Achievements.Add(new Pistolero(PlayerProfile,                                    AchievementId.Pistolero,         "ACHIEVEMENT_PISTOLERO",                          "ACHIEVEMENT_PISTOLERO_DESCRIPTION",           ItemType.LOADOUT_GUN));
        Achievements.Add(new Ninja(PlayerProfile,                                        AchievementId.Ninja,             "ACHIEVEMENT_NINJA",                              "ACHIEVEMENT_NINJA_DESCRIPTION",               ItemType.TRINITYS_FAVORITE));
        Achievements.Add(new SonOfAGun(PlayerProfile,                                    AchievementId.SonOfAGun,         "ACHIEVEMENT_SON_OF_A_GUN",                       "ACHIEVEMENT_SON_OF_A_GUN_DESCRIPTION",        ItemType.LEGACY_BULLETS));
        Achievements.Add(new KeyMaster(PlayerProfile,                                    AchievementId.KeyMaster,         "ACHIEVEMENT_KEY_MASTER",                         "ACHIEVEMENT_KEY_MASTER_DESCRIPTION",          ItemType.KEYCHAIN));
        Achievements.Add(new DeathFromAbove(PlayerProfile,                               AchievementId.DeathFromAbove,    "ACHIEVEMENT_DEATH_FROM_ABOVE",                   "ACHIEVEMENT_DEATH_FROM_ABOVE_DESCRIPTION",    ItemType.LOADOUT_MOONSHINE));
        Achievements.Add(new TheSpecialist(PlayerProfile,                                AchievementId.TheSpecialist,     "ACHIEVEMENT_THE_SPECIALIST",                     "ACHIEVEMENT_THE_SPECIALIST_DESCRIPTION",      ItemType.BARREL_LID));
        Achievements.Add(new BarrelsOFun(PlayerProfile,                                  AchievementId.BarrelsOFun,       "ACHIEVEMENT_BARRELS_O_FUN",                      "ACHIEVEMENT_BARRELS_O_FUN_DESCRIPTION",       ItemType.LOADOUT_SEEKER));
        Achievements.Add(new GoatReaction(PlayerProfile,                                 AchievementId.GoatReaction,      "ACHIEVEMENT_GOAT_REACTION",                      "ACHIEVEMENT_GOAT_REACTION_DESCRIPTION",       ItemType.LOADOUT_POWER_NITRO));
        Achievements.Add(new YouShallNotPass(PlayerProfile,                              AchievementId.YouShallNoPass,    "ACHIEVEMENT_YOU_SHALL_NOT_PASS",                 "ACHIEVEMENT_YOU_SHALL_NOT_PASS_DESCRIPTION",  ItemType.LOADOUT_BOMB_KICK));
        Achievements.Add(new PlainAndSimple(PlayerProfile,                               AchievementId.PlainAndSimple,    "ACHIEVEMENT_PLAIN_AND_SIMPLE",                   "ACHIEVEMENT_PLAIN_AND_SIMPLE_DESCRIPTION",    ItemType.LOADOUT_DETONATOR));
        Achievements.Add(new LuckyYou(PlayerProfile,                                     AchievementId.LuckyYou,          "ACHIEVEMENT_LUCKY_YOU",                          "ACHIEVEMENT_LUCKY_YOU_DESCRIPTION",           ItemType.FRESH_COFFEE));
        Achievements.Add(new Spirited(PlayerProfile,                                     AchievementId.Spirited,          "ACHIEVEMENT_SPIRITED",                           "ACHIEVEMENT_SPIRITED_DESCRIPTION",            ItemType.PERFUME_TANK));
        Achievements.Add(new TheQuickening(PlayerProfile,                                AchievementId.TheQuickening,     "ACHIEVEMENT_THE_QUICKENING",                     "ACHIEVEMENT_THE_QUICKENING_DESCRIPTION",      ItemType.SHORTER_BOMB_FUSE));
        Achievements.Add(new TheBombslinger(PlayerProfile,                               AchievementId.TheBombslinger,    "ACHIEVEMENT_THE_BOMBSLINGER",                    "ACHIEVEMENT_THE_BOMBSLINGER_DESCRIPTION",     ItemType.AMMO_POUCH));
        Achievements.Add(new HotShot(PlayerProfile,                                      AchievementId.HotShot,           "ACHIEVEMENT_HOT_SHOT",                           "ACHIEVEMENT_HOT_SHOT_DESCRIPTION",            ItemType.SHERIFF_STAR));

        #endregion
    }

    public void Reset()
    {
        // Safe to call before Initialize because of the null check. The roster itself is kept;
        // only the unlock records are cleared.
        if (UnlockedAchievements != null)
        {
            UnlockedAchievements.Clear();
        }
    }

    public void OnRunStart()
    {
        // Requires Initialize first, since Achievements is null until then.
        foreach (AchievementBase achievement in Achievements)
        {
            // Ninja and SonOfAGun clear their equip flags here.
            achievement.OnGameManagerStart();
        }
    }

    /// <summary>
    /// Mirrors OnRunStart by passing OnGameManagerEnd to every achievement, and it likewise
    /// requires Initialize.
    /// </summary>
    public void OnRunEnd()
    {
        foreach (AchievementBase achievement in Achievements)
        {
            achievement.OnGameManagerEnd();
        }
    }

    /// <summary>
    /// Returns true only when the Id is new. A second unlock of the same Id, even through a
    /// different object, returns false and adds nothing.
    /// </summary>
    public bool Unlock(AchievementBase achievement)
    {
        // Works when called before Initialize by creating the list on demand.
        if (UnlockedAchievements == null)
        {
            UnlockedAchievements = new List<AchievementBase>();
        }

        // A linear scan that matches by Id rather than by object reference.
        foreach (AchievementBase unlocked in UnlockedAchievements)
        {
            if (unlocked.Id == achievement.Id)
            {
                return false;
            }
        }

        // Stores the passed object itself, so later reads of the list see that instance's state.
        UnlockedAchievements.Add(achievement);
        return true;
    }
}
