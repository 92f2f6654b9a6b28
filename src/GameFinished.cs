/*
 * Unlocks its achievement on the first GAME_FINISHED game event, listening on the game manager
 * only while not achieved.
 */
using UnityEngine;

public class GameFinished : LoadoutAchievement {
    public GameFinished(PlayerProfile player, AchievementId id,
                           string name, string description, ItemType item_to_unlock)
        : base(player, id, name, description, item_to_unlock, true) {
    }

    public override void OnGameManagerStart() {
        if (!ItIsAchieved) {
            GameManager.Instance.GameEvent.AddListener(OnGameEvent);
        }
    }

    public override void OnGameManagerEnd() {
        if (!ItIsAchieved) {
            GameManager.Instance.GameEvent.RemoveListener(OnGameEvent);
        }
    }

    private void OnGameEvent(GameEventType evt, GameEventMessage msg) {
        if (evt == GameEventType.GAME_FINISHED) {
            // The listener is removed only when UnlockAchievement returns true; a false result
            // keeps it for the next GAME_FINISHED.
            if (UnlockAchievement()) {
                GameManager.Instance.GameEvent.RemoveListener(OnGameEvent);
            }
        }
    }
}
