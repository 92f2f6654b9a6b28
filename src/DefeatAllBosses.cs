/*
 * Counts how many of seven boss types have at least one defeat in the profile's statistics, and
 * unlocks its achievement once all seven are counted. Progress is rebuilt from the statistics at
 * construction, so bosses beaten before loading count at once. It is rebuilt again after every
 * boss defeat event. The cheat path does not unlock directly; it dispatches an enemy defeat event
 * for each boss that still has zero defeats.
 */
using System;

using Utility.Localization;

/// <summary>
/// BossEvilGoat, BossRanch, BossGolddigger, Boss2, BossBigBertha, BossShaman, BossGunslinger,
/// </summary>
public class DefeatAllBosses : LoadoutAchievementGE {
    
    /// <summary>
    /// BossEvilGoat, BossRanch, BossGolddigger, Boss2, BossBigBertha, BossShaman, BossGunslinger,
    /// </summary>
    public DefeatAllBosses(PlayerProfile player, AchievementId id,
                           string name, string description, ItemType item_to_unlock)
        : base(player, id, name, description, item_to_unlock) {
        // The target of 7 must equal the number of boss types checked in UpdateProgress; if it
        // were larger, IsCompleted could never become true.
        this.Progress = new AchievementProgress(AchievementProgress.Type.xOffY, 7);
        UpdateProgress();

        // Checked right after the first UpdateProgress so that earlier defeats can complete it
        // during construction; the unlock is skipped when the achievement is already achieved.
        if (!ItIsAchieved && Progress.IsCompleted) {
            UnlockAchievement();
        }
    }

    public override void UnlockAchievementByCheat() {
        // Once achieved, no events are dispatched.
        if (ItIsAchieved) return;

        // Only bosses with zero recorded defeats get an event, so bosses already beaten are not
        // reported again.
        if (this.PlayerProfile.Statistics.Enemies.GetEnemyDefeatedCount(EnemyType.BossEvilGoat) == 0) {
            new EnemyEvent(EnemyType.BossEvilGoat, WeaponType.None).Dispatch();
        }
        if (this.PlayerProfile.Statistics.Enemies.GetEnemyDefeatedCount(EnemyType.BossRanch) == 0) {
            new EnemyEvent(EnemyType.BossRanch, WeaponType.None).Dispatch();
        }
        if (this.PlayerProfile.Statistics.Enemies.GetEnemyDefeatedCount(EnemyType.BossGolddigger) == 0) {
            new EnemyEvent(EnemyType.BossGolddigger, WeaponType.None).Dispatch();
        }
        if (this.PlayerProfile.Statistics.Enemies.GetEnemyDefeatedCount(EnemyType.Boss2) == 0) {
            new EnemyEvent(EnemyType.Boss2, WeaponType.None).Dispatch();
        }
        if (this.PlayerProfile.Statistics.Enemies.GetEnemyDefeatedCount(EnemyType.BossBigBertha) == 0) {
            new EnemyEvent(EnemyType.BossBigBertha, WeaponType.None).Dispatch();
        }
        if (this.PlayerProfile.Statistics.Enemies.GetEnemyDefeatedCount(EnemyType.BossShaman) == 0) {
            new EnemyEvent(EnemyType.BossShaman, WeaponType.None).Dispatch();
        }
        if (this.PlayerProfile.Statistics.Enemies.GetEnemyDefeatedCount(EnemyType.BossGunslinger) == 0) {
            new EnemyEvent(EnemyType.BossGunslinger, WeaponType.None).Dispatch();
        }
    }

    protected override void OnGameEvent(GameEvent evt) {
        EnemyEvent enem_event;
        // Only boss defeats trigger a recount. Because the count comes from statistics rather than
        // from the events themselves, repeat defeats of the same boss add nothing.
        if (evt.Type == GameEventType.ENEMY_DEFEATED && evt.TryCastTo<EnemyEvent>(out enem_event) && enem_event.ItIsBoss) {
            UpdateProgress();
            if (Progress.current == Progress.target) {
                UnlockAchievement();
            }
        }
    }

    /// <summary>
    /// Counts distinct boss types with a nonzero defeat count, not total boss kills. For example,
    /// three defeats of one boss and none of the others gives 1 of 7.
    /// </summary>
    private void UpdateProgress() {
        int count = 0;
        if (this.PlayerProfile.Statistics.Enemies.GetEnemyDefeatedCount(EnemyType.BossEvilGoat) > 0) {
            count++;
        }
        if (this.PlayerProfile.Statistics.Enemies.GetEnemyDefeatedCount(EnemyType.BossRanch) > 0) {
            count++;
        }
        if (this.PlayerProfile.Statistics.Enemies.GetEnemyDefeatedCount(EnemyType.BossGolddigger) > 0) {
            count++;
        }
        if (this.PlayerProfile.Statistics.Enemies.GetEnemyDefeatedCount(EnemyType.Boss2) > 0) {
            count++;
        }
        if (this.PlayerProfile.Statistics.Enemies.GetEnemyDefeatedCount(EnemyType.BossBigBertha) > 0) {
            count++;
        }
        if (this.PlayerProfile.Statistics.Enemies.GetEnemyDefeatedCount(EnemyType.BossShaman) > 0) {
            count++;
        }
        if (this.PlayerProfile.Statistics.Enemies.GetEnemyDefeatedCount(EnemyType.BossGunslinger) > 0) {
            count++;
        }

        this.Progress.SetCurrent(count);
    }
}
