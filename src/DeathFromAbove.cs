/*
 * Unlocks its achievement when an enemy defeat is credited to a Molotov whose damaged-enemy count
 * is above two, that is, three or more enemies.
 */
using UnityEngine;

public class DeathFromAbove : LoadoutAchievementGE {
    public DeathFromAbove(PlayerProfile player, AchievementId id, string name, string description, ItemType item_to_unlock)
        : base(player, id, name, description, item_to_unlock) {
    }

    protected override void OnGameEvent(GameEvent evt) {
        EnemyEvent enem_evt;
        if (evt.Type == GameEventType.ENEMY_DEFEATED && evt.TryCastTo<EnemyEvent>(out enem_evt)) {
            Molotov molotov = enem_evt.Weapon as Molotov;
            // Defeats by any other weapon, or by no weapon, are ignored.
            if (molotov == null) {
                return;
            }

            if (molotov.DamagedEnemies > 2) {
                UnlockAchievement();
            }
        }
    }
}
