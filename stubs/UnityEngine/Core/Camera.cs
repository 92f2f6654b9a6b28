// Engine stand-in: UnityEngine.Camera and Physics, headless: a perspective or orthographic projection over Screen's
// size, and raycasts against BoxColliders.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public Rect rect = new Rect(0, 0, 1, 1);
        public float depth;
        public Color backgroundColor = Color.black;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public int cullingMask = -1;
        public RenderTexture targetTexture;
        public float aspect
        {
            get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; }
            // Assigning aspect does nothing here, whereas Unity keeps an assigned aspect until
            // ResetAspect is called.
            set { }
        }

        public static Camera main
        {
            get
            {
                foreach (Camera camera in Object.FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public static Camera current
        {
            // This always gives main, whereas Unity's Camera.current is the camera that is
            // rendering at that moment.
            get { return main; }
        }

        public int pixelWidth
        {
            get { return Screen.width; }
        }

        public int pixelHeight
        {
            get { return Screen.height; }
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            if (orthographic)
            {
                float half_height = orthographicSize;
                float half_width = half_height * aspect;
                Vector3 origin = transform.position + transform.right * ((position.x * 2 - 1) * half_width) + transform.up * ((position.y * 2 - 1) * half_height);
                return new Ray(origin, transform.forward);
            }
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 direction = new Vector3((position.x * 2 - 1) * tan * aspect, (position.y * 2 - 1) * tan, 1f);
            return new Ray(transform.position, transform.rotation * direction.normalized);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewportPoint(position));
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            if (orthographic)
            {
                return new Vector3(local.x / (orthographicSize * aspect) * 0.5f + 0.5f, local.y / orthographicSize * 0.5f + 0.5f, local.z);
            }
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float depth_value = local.z == 0 ? 0.0001f : local.z;
            return new Vector3(local.x / (depth_value * tan * aspect) * 0.5f + 0.5f, local.y / (depth_value * tan) * 0.5f + 0.5f, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        /// <summary>
        /// Here z is a distance along the ray through the point, whereas in Unity it is a depth
        /// along the camera's forward axis, so off-centre points land closer.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Ray ray = ScreenPointToRay(position);
            return ray.GetPoint(position.z);
        }

        public void Render()
        {
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        public static bool Raycast(Ray ray, out RaycastHit hit_info)
        {
            return Raycast(ray, out hit_info, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hit_info, float max_distance)
        {
            return Raycast(ray, out hit_info, max_distance, DefaultRaycastLayers);
        }

        /// <summary>
        /// Only BoxColliders are tested here, as axis-aligned boxes that ignore rotation, and the
        /// hit records just point and distance, with no collider or normal as Unity gives.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit_info, float max_distance, int layer_mask)
        {
            hit_info = new RaycastHit();
            float best = max_distance;
            bool found = false;
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!box.enabled || (layer_mask & (1 << box.gameObject.layer)) == 0)
                {
                    continue;
                }
                Vector3 size = Vector3.Scale(box.size, box.transform.lossyScale);
                Bounds bounds = new Bounds(box.transform.TransformPoint(box.center), size);
                float distance;
                if (bounds.IntersectRay(ray, out distance) && distance <= best)
                {
                    best = distance;
                    hit_info = new RaycastHit { point = ray.GetPoint(distance), distance = distance };
                    found = true;
                }
            }
            return found;
        }
    }

    public static class Graphics
    {
        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix)
        {
        }

        public static void DrawMeshNow(Mesh mesh, Vector3 position, Quaternion rotation)
        {
        }

        public static void Blit(Texture source, RenderTexture dest)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material material)
        {
        }
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}
