/*
 * Unlocks its achievement when an enemy defeat event names the single enemy type given at
 * construction.
 */
using UnityEngine;
using Utility.Localization;

public class DefeatBoss : LoadoutAchievementGE {

    private EnemyType enemyType;

    public DefeatBoss(PlayerProfile player, AchievementId id,
                      string name, string description, ItemType item_to_unlock, EnemyType enemy_type)
        : base(player, id, name, description, item_to_unlock) {
        this.enemyType = enemy_type;
    }
    

    public override void UnlockAchievementByCheat() {
        if (ItIsAchieved) return;

        // The cheat does not unlock directly; it dispatches a defeat event for the stored enemy
        // type with no weapon.
        new EnemyEvent(enemyType, WeaponType.None).Dispatch();
    }

    protected override void OnGameEvent(GameEvent evt) {
        EnemyEvent enem_event;
        if (evt.Type == GameEventType.ENEMY_DEFEATED && evt.TryCastTo<EnemyEvent>(out enem_event)) {
            if (enem_event.EnemyType == this.enemyType) {
                UnlockAchievement();
            }
        }
    }
}
