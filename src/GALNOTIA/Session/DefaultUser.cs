/*
 * Implements IUser for a player with a fixed id and name. Initialize reports completion at once,
 * sign-in and game events do nothing, and no achievement is ever unlocked. LoadJSON and SaveJSON
 * read and write whole files under the application's persistent data directory and call the
 * callback before returning.
 */
using System.IO;
using UnityEngine.Events;

namespace GALNOTIA.Session
{
    public class DefaultUser : IUser
    {
        /// <summary>
        /// Ends with the directory separator, so a bare filename appended to it forms a full path.
        /// </summary>
        public static string PATH = UnityEngine.Application.persistentDataPath + Path.DirectorySeparatorChar;

        public DefaultUser() { }

        public int Id { get { return -1; } }

        public string Name { get { return "DefaultPlayer"; } }

        public void Initialize(IUserEventHandler event_handler)
        {
            event_handler.OnUserEvent(this, UserEventType.INITIALIZATION_COMPLETE);
        }

        public void RequestSignIn()
        {
            // Already signed in
        }

        public void ProcessGameEvent(IRun run, GameEvent game_event)
        {
            // do nothing
        }

        public void LoadJSON(string filename, UnityAction<StorageActionResult> result_callback)
        {
            var path = PATH + filename;
            if (File.Exists(path))
            {
                // A missing file is not an error: the callback gets a failed result with no data.
                result_callback(new StorageActionResult(path, true, File.ReadAllBytes(path)));
            }
            else
            {
                result_callback(new StorageActionResult(path, false));
            }
        }

        public void SaveJSON(string filename, string json, UnityAction<StorageActionResult> result_callback)
        {
            var path = PATH + filename;
            // The callback always reports success; a failed write throws before it is reached.
            File.WriteAllBytes(path, GALNOTIA.Encoding.NoEncoding.GetBytes(json));

            result_callback(new StorageActionResult(path, true));
        }

        public bool IsAchievementUnlocked(AchievementId achievement_id)
        {
            return false;
        }

        public void UnlockAchievement(AchievementId achievement_id)
        {
            // do nothing
        }

        public void Dispose() { }
    }
}
