/*
 * Unlocks its achievement when an enemy is killed by a bomb that was pushed by an EvilGoat or a
 * BossEvilGoat.
 */
using UnityEngine;

public class GoatReaction : LoadoutAchievementGE {
    public GoatReaction(PlayerProfile player, AchievementId id, string name, string description, ItemType item_to_unlock)
        : base(player, id, name, description, item_to_unlock) {
    }

    protected override void OnGameEvent(GameEvent evt) {
        EnemyEvent enem_evt;
        if (evt.Type == GameEventType.ENEMY_DEFEATED && evt.TryCastTo<EnemyEvent>(out enem_evt)) {
            Bomb bomb = enem_evt.Weapon as Bomb;
            if (bomb == null) {
                return;
            }

            if (bomb.Pusher is EvilGoat || bomb.Pusher is BossEvilGoat) {
                // The goat that pushed the bomb does not count, and neither does a defeat event
                // for an enemy whose health is still above zero.
                if (bomb.Pusher == enem_evt.Enemy || enem_evt.Enemy.CurrentHealth > 0) {
                    return;
                }
                UnlockAchievement();
            }
        }
    }
}
