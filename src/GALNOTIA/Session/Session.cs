using UnityEngine;
using UnityEngine.Events;

namespace GALNOTIA.Session
{
    /// <summary>
    /// The running session: the platform, its signed-in user, the user's Settings and the user's
    /// player profile. Everything is static; OnStart starts it once the boot jobs are done, and the
    /// session is ready when the user's Settings are loaded.
    /// </summary>
    public class Session : IUserEventHandler
    {
        private static Session instance;
        private static IPlatform platform;
        private static IUser user;
        private static PlayerProfile profile;
        /// <summary>
        /// Open while the menus may act on the user; Locked while a profile request runs.
        /// </summary>
        private static SessionState state;

        private Session()
        {
        }

        /// <summary>
        /// True once the user is initialized and their Settings are loaded.
        /// </summary>
        public static bool IsReady { get; private set; }

        /// <summary>
        /// The signed-in user's profile, or null without a user. It is made and loaded on first use,
        /// since its achievements read the items of the ItemManager.
        /// </summary>
        public static PlayerProfile Profile
        {
            get
            {
                if (profile == null && user != null)
                {
                    var new_profile = new PlayerProfile(user);
                    new_profile.Initialize();
                    profile = new_profile;
                }
                return profile;
            }
        }

        /// <summary>
        /// Creates the platform and asks it for its user. A second call ends the running session
        /// first and starts a new one.
        /// </summary>
        public static void OnStart()
        {
            if (platform != null)
            {
                platform.OnQuit();
            }

            instance = new Session();
            user = null;
            profile = null;
            IsReady = false;
            state = SessionState.Open;

            platform = new DefaultPlatform();
            platform.Initialize();
            platform.OnStart();
            platform.RequestUser(OnRequestUserResult);
        }

        /// <summary>
        /// Answers with the user's profile, null when there is no user. The answer comes before this
        /// returns, so a caller may pass null and read Profile at once. A scene opened directly in
        /// the editor has had no boot scene, so the session is started here.
        /// </summary>
        public static void RequestPlayerProfile(UnityAction<PlayerProfile> callback)
        {
            if (platform == null)
            {
                OnStart();
            }

            if (callback != null)
            {
                callback(Profile);
            }
        }

        public static void SetState(SessionState state)
        {
            Session.state = state;
        }

        /// <summary>
        /// The signed-in user UI offers a sign-in or a user change. A platform with a default user,
        /// like this PC one, has neither, so nothing is shown.
        /// </summary>
        public static void EnableSignedInUserUI()
        {
        }

        /// <summary>
        /// Nothing is shown on a platform with a default user, so there is nothing to hide.
        /// </summary>
        public static void DisableSignedInUserUI()
        {
        }

        /// <summary>
        /// Hands the saved settings to the platform. Settings has already written its file through
        /// the user.
        /// </summary>
        public static void SaveSettings(Settings settings)
        {
            if (platform != null)
            {
                platform.SaveSettings(settings);
            }
        }

        public void OnUserEvent(IUser event_user, UserEventType evt)
        {
            UserEvent.Dispatch(event_user, evt);

            // Settings belong to the user, so they are loaded once the user is initialized.
            if (evt == UserEventType.INITIALIZATION_COMPLETE && event_user == user)
            {
                Settings.Load(event_user, OnSettingsLoaded);
            }
        }

        private static void OnRequestUserResult(UserRequestResult result, IUser requested_user)
        {
            if (result != UserRequestResult.SUCCES || requested_user == null)
            {
                Debug.LogWarning("The platform gave no user: " + result);
                return;
            }

            user = requested_user;
            user.Initialize(instance);
        }

        private static void OnSettingsLoaded()
        {
            IsReady = true;
        }
    }
}
