/*
 * Declares a statistics component that is initialized for a given user, signals completion through
 * a callback and exposes an initialized flag.
 */
using UnityEngine.Events;

namespace GALNOTIA.Session
{
    public interface IStatistic
    {
        bool IsInitialized { get; }
        void Initialize(IUser player, UnityAction initialize_callback);
    }
}
