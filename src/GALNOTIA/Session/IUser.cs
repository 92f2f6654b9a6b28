/*
 * Declares a user with an id and name, sign-in requests and initialization with an event handler.
 * It also covers JSON load and save by filename with results passed to callbacks, processing game
 * events within a run, achievement queries and unlocks, and disposal.
 */
using UnityEngine.Events;

namespace GALNOTIA.Session
{
    public interface IUser
    {
        int Id { get; }
        string Name { get; }
        void RequestSignIn();
        void Initialize(IUserEventHandler event_handler);
        void LoadJSON(string filename, UnityAction<StorageActionResult> result_callback);
        void SaveJSON(string filename, string json, UnityAction<StorageActionResult> result_callback);
        void ProcessGameEvent(IRun run, GameEvent game_event);
        bool IsAchievementUnlocked(AchievementId achievement_id);
        void UnlockAchievement(AchievementId achievement_id);
        void Dispose();
    }
}
