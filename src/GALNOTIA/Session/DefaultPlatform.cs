using UnityEngine.Events;

namespace GALNOTIA.Session
{
    /// <summary>
    /// The PC platform: one offline DefaultUser, always signed in, with its files under
    /// Application.persistentDataPath.
    /// </summary>
    public class DefaultPlatform : IPlatform
    {
        private DefaultUser user;

        public DefaultPlatform()
        {
        }

        public bool ItIsInitialized { get; private set; }

        public bool ItHasDefaultUser { get { return true; } }

        public void Initialize()
        {
            user = new DefaultUser();
            ItIsInitialized = true;
        }

        public void OnStart()
        {
        }

        public void OnUpdate()
        {
        }

        /// <summary>
        /// Disposes the user; Initialize makes a new one.
        /// </summary>
        public void OnQuit()
        {
            if (user != null)
            {
                user.Dispose();
                user = null;
            }
            ItIsInitialized = false;
        }

        /// <summary>
        /// Answers before returning: the default user, or FAILED before Initialize.
        /// </summary>
        public void RequestUser(UnityAction<UserRequestResult, IUser> callback)
        {
            if (ItIsInitialized)
            {
                callback(UserRequestResult.SUCCES, user);
            }
            else
            {
                callback(UserRequestResult.FAILED, null);
            }
        }

        /// <summary>
        /// The default user is the only one, so it stays the user whatever is asked.
        /// </summary>
        public IUser ChangeUser(IUser user)
        {
            return this.user;
        }

        /// <summary>
        /// Nothing to add: Settings writes its file through the user, which is all the PC keeps.
        /// </summary>
        public void SaveSettings(Settings settings)
        {
        }
    }
}
