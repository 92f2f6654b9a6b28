/*
 * Declares the contract for a platform layer: initialization with a readiness flag, start, update
 * and quit hooks, a user request answered through a callback, user switching and settings saving.
 */
using UnityEngine.Events;

namespace GALNOTIA.Session
{
    public interface IPlatform
    {
        bool ItIsInitialized { get; }
        bool ItHasDefaultUser { get; }
        void Initialize();
        void OnStart();
        void OnUpdate();
        void OnQuit();
        void RequestUser(UnityAction<UserRequestResult, IUser> callback);
        IUser ChangeUser(IUser user);
        void SaveSettings(Settings settings);
    }
}
