// Replacement of the InControl input library, written from the game's callers: the MonoBehaviour that ticks
// InputManager once per frame.
using UnityEngine;

namespace InControl
{
    /// <summary>
    /// Runs InputManager.UpdateInternal in its Update, once per frame. The game creates one through
    /// InControlSingleton and keeps it across scene loads.
    /// </summary>
    public class InControlManager : MonoBehaviour
    {
        private void Update()
        {
            InputManager.UpdateInternal();
        }

        private void OnDestroy()
        {
            InputManager.ForgetFrame();
        }
    }
}
