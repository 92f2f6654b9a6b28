using UnityEngine;

namespace Utility.Camera
{
    /// <summary>
    /// Keeps the camera's picture at targetAspect whatever the screen's shape: bars above and
    /// below on a narrower screen, left and right on a wider one. It follows screen size changes
    /// by itself; UpdateAspect(true) applies it at once, after a resolution change.
    /// </summary>
    [RequireComponent(typeof(UnityEngine.Camera))]
    public class CameraAspectRatioManager : MonoBehaviour
    {
        public float targetAspect = 16f / 9f;

        private int screenWidth;
        private int screenHeight;

        private void Start()
        {
            UpdateAspect(true);
        }

        private void Update()
        {
            UpdateAspect(false);
        }

        /// <summary>
        /// Without force, nothing is done while the screen keeps its size.
        /// </summary>
        public void UpdateAspect(bool force)
        {
            if (!force && Screen.width == this.screenWidth && Screen.height == this.screenHeight)
            {
                return;
            }

            this.screenWidth = Screen.width;
            this.screenHeight = Screen.height;

            // Above 1 the screen is wider than the target.
            float scale = (float)this.screenWidth / this.screenHeight / this.targetAspect;
            UnityEngine.Camera aspect_camera = GetComponent<UnityEngine.Camera>();
            if (scale < 1f)
            {
                aspect_camera.rect = new Rect(0f, (1f - scale) / 2f, 1f, scale);
            }
            else
            {
                aspect_camera.rect = new Rect((1f - 1f / scale) / 2f, 0f, 1f / scale, 1f);
            }
        }
    }
}
