/*
 * Unlocks its achievement on the first bomb detonation tile event. It listens to game manager
 * events only while not yet achieved. It subscribes to the level's tile events at each room start
 * and drops them at room exit, so detonations are heard only while inside a room.
 */
using UnityEngine;

public class Bomberman : LoadoutAchievement {
    public Bomberman(PlayerProfile player, AchievementId id,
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
        switch (evt) {
            case GameEventType.ROOM_START: {
                LevelManager.Instance.TileEvent.AddListener(OnTileEvent);
                break;
            }
            case GameEventType.ROOM_EXIT: {
                LevelManager.Instance.TileEvent.RemoveListener(OnTileEvent);
                break;
            }
        }
    }

    private void OnTileEvent(TileEventType evt, TileBehaviour tile) {
        if (evt == TileEventType.BOMB_DETONATION) {
            // Both listeners are removed only when UnlockAchievement reports true; otherwise they
            // stay and later detonations try again.
            if (UnlockAchievement()) {
                GameManager.Instance.GameEvent.RemoveListener(OnGameEvent);
                LevelManager.Instance.TileEvent.RemoveListener(OnTileEvent);
            }
        }
    }
}
