/*
 * Unlocks one of two ending achievements when a run ends with the game manager's adventure ending
 * matching it: REVENGE for ADishBestServedCold, MERCY for HaveMercy.
 */
using UnityEngine;
using Utility.Localization;

public class Ending : LoadoutAchievementGE {

    public Ending(PlayerProfile player, AchievementId id,
                          string name, string description, ItemType item_to_unlock)
        : base(player, id, name, description, item_to_unlock) {

        // Any other id throws NotSupportedException, so only these two ids can be constructed.
        switch (id) {
            case AchievementId.ADishBestServedCold:
            case AchievementId.HaveMercy:
                break;
            default:
                throw new System.NotSupportedException();
        }
    }

    public override void UnlockAchievementByCheat() {
        if (ItIsAchieved) return;

        // The cheat sets the matching adventure ending only around the dispatch of the run event
        // and resets it to NONE right afterward.
        switch (Id) {
            case AchievementId.HaveMercy: {
                GameManager.Instance.AdventureEnding = AdventureEnding.MERCY;
                new RunEvent(RunEvent.EndType.Mercy, null).Dispatch();
                break;
            }
            case AchievementId.ADishBestServedCold: {
                GameManager.Instance.AdventureEnding = AdventureEnding.REVENGE;
                new RunEvent(RunEvent.EndType.Vengeance, null).Dispatch();
                break;
            }
        }

        GameManager.Instance.AdventureEnding = AdventureEnding.NONE;
    }

    protected override void OnGameEvent(GameEvent evt) {
        if (evt.Type == GameEventType.RUN_END) {
            if ( (Id == AchievementId.ADishBestServedCold &&
                  GameManager.Instance.AdventureEnding == AdventureEnding.REVENGE) ||
                 (Id == AchievementId.HaveMercy &&
                  GameManager.Instance.AdventureEnding == AdventureEnding.MERCY) ) {
                UnlockAchievement();
                GameEvent.Dispatcher.RemoveListener(OnGameEvent);
            }
        }
    }
}
