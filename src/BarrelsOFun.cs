/*
 * Unlocks its achievement when a single chain event contains more than nine explosive barrels. It
 * counts them by walking every weapon in the chain's node table.
 */
using UnityEngine;

public class BarrelsOFun : LoadoutAchievementGE {

    public BarrelsOFun(PlayerProfile player, AchievementId id,
                               string name, string description, ItemType item_to_unlock)
        : base(player, id, name, description, item_to_unlock) {
    }

    protected override void OnGameEvent(GameEvent evt) {
        ChainEvent chain_evt;
        if (evt.Type == GameEventType.CHAIN && evt.TryCastTo<ChainEvent>(out chain_evt)) {
            int barrelCount = 0;
            foreach (IWeapon w in chain_evt.Chain.NodeTable)
            {
                if (w is ExplosiveBarrel)
                    barrelCount++;
            }
            // At least ten barrels are needed; a chain with exactly nine does not unlock.
            if (barrelCount > 9)
                UnlockAchievement();
        }
    }
}
