// Engine stand-in: the rendering, physics and animation components of UnityEngine. They hold their values; nothing is
// drawn, simulated or animated.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material materialValue;
        private bool enabledValue = true;

        public Material sharedMaterial;
        public Material[] sharedMaterials = new Material[0];
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public bool receiveShadows;

        public bool enabled
        {
            get { return enabledValue; }
            set { enabledValue = value; }
        }

        /// <summary>
        /// Unity counts a renderer as visible only when some camera renders it; here enabled plus
        /// active is enough.
        /// </summary>
        public bool isVisible
        {
            get { return enabledValue && gameObject.activeInHierarchy; }
        }

        public Material material
        {
            get
            {
                if (materialValue == null)
                {
                    materialValue = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
                }
                return materialValue;
            }
            set
            {
                materialValue = value;
                sharedMaterial = value;
            }
        }

        public Material[] materials
        {
            // This always returns a single material, whereas Unity returns one for each slot; the
            // setter also keeps only the first.
            get { return new Material[] { material }; }
            set
            {
                if (value.Length > 0)
                {
                    material = value[0];
                }
            }
        }

        public Bounds bounds
        {
            get { return new Bounds(transform.position, transform.lossyScale); }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public bool flipY;
        public Vector2 size = Vector2.one;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        public int positionCount;
    }

    public class MeshFilter : Component
    {
        private Mesh meshValue;

        public Mesh sharedMesh;

        public Mesh mesh
        {
            get
            {
                if (meshValue == null)
                {
                    meshValue = sharedMesh ?? new Mesh();
                    sharedMesh = meshValue;
                }
                return meshValue;
            }
            set
            {
                meshValue = value;
                sharedMesh = value;
            }
        }
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public enum ParticleSystemCurveMode
    {
        Constant,
        Curve,
        TwoCurves,
        TwoConstants
    }

    public class ParticleSystem : Component
    {
        public struct EmissionModule
        {
            internal ParticleSystem system;

            public bool enabled
            {
                get { return system.emissionEnabled; }
                set { system.emissionEnabled = value; }
            }

            /// <summary>
            /// The multiplier is held in this struct copy, so setting it is lost, whereas Unity's
            /// module setters write through to the system; loop and startColor are lost the same
            /// way.
            /// </summary>
            public float rateOverTimeMultiplier { get; set; }

            public MinMaxCurve rateOverTime
            {
                get { return system.rate; }
                set { system.rate = value; }
            }
        }

        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode;
            public float constantMin;
            public float constantMax;
            public float constant;

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
                constantMin = constant;
                constantMax = constant;
            }
        }

        internal MinMaxCurve rate = new MinMaxCurve(10f);

        public struct MainModule
        {
            internal ParticleSystem system;

            public float duration
            {
                get { return system.durationValue; }
                set { system.durationValue = value; }
            }

            public bool loop { get; set; }

            public Color startColor { get; set; }
        }

        internal bool emissionEnabled = true;
        internal float durationValue = 1f;
        private bool playing;

        public bool playOnAwake = true;

        public EmissionModule emission
        {
            get { return new EmissionModule { system = this }; }
        }

        public MainModule main
        {
            get { return new MainModule { system = this }; }
        }

        public float duration
        {
            get { return durationValue; }
        }

        public bool isPlaying
        {
            get { return playing; }
        }

        public bool isStopped
        {
            get { return !playing; }
        }

        /// <summary>
        /// The count is always 0 here, and Emit and Clear do nothing.
        /// </summary>
        public int particleCount
        {
            get { return 0; }
        }

        public void Play()
        {
            playing = true;
        }

        public void Play(bool with_children)
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        public void Stop(bool with_children)
        {
            playing = false;
        }

        /// <summary>
        /// Pausing makes isStopped true here, whereas in Unity a paused system is not stopped.
        /// </summary>
        public void Pause()
        {
            playing = false;
        }

        public void Clear()
        {
        }

        public void Emit(int count)
        {
        }

        public bool IsAlive()
        {
            return playing;
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public float speed = 1f;
        public bool applyRootMotion;
        public AnimatorUpdateMode updateMode;

        public string CurrentState { get; private set; }

        public void Play(string state_name)
        {
            Play(state_name, -1, float.NegativeInfinity);
        }

        public void Play(string state_name, int layer)
        {
            Play(state_name, layer, float.NegativeInfinity);
        }

        public void Play(string state_name, int layer, float normalized_time)
        {
            CurrentState = state_name;
        }

        /// <summary>
        /// Triggers share the bool table here and are never consumed, so GetBool on a trigger name
        /// stays true until ResetTrigger is called.
        /// </summary>
        public void SetTrigger(string name)
        {
            bools[name] = true;
        }

        public void ResetTrigger(string name)
        {
            bools[name] = false;
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return bools.TryGetValue(name, out value) && value;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float value;
            return floats.TryGetValue(name, out value) ? value : 0f;
        }

        public void SetInteger(string name, int value)
        {
            ints[name] = value;
        }

        public int GetInteger(string name)
        {
            int value;
            return ints.TryGetValue(name, out value) ? value : 0;
        }

        /// <summary>The current state of a layer; headless there are no clips, so its length is 0.</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer_index)
        {
            return new AnimatorStateInfo(CurrentState, 0f);
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string stateName;

        public AnimatorStateInfo(string state_name, float state_length)
        {
            stateName = state_name;
            length = state_length;
            normalizedTime = 0f;
        }

        public float length;
        public float normalizedTime;

        public bool IsName(string name)
        {
            return stateName == name;
        }
    }

    public enum AnimatorUpdateMode
    {
        Normal,
        AnimatePhysics,
        UnscaledTime
    }

    public class Collider : Component
    {
        /// <summary>
        /// Enabled is a plain field here, and bounds comes from the transform, not from the
        /// collider's shape.
        /// </summary>
        public bool enabled = true;
        public bool isTrigger;

        public Bounds bounds
        {
            get { return new Bounds(transform.position, transform.lossyScale); }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public Vector3 velocity;
    }

    public enum TextAlignment
    {
        Left,
        Center,
        Right
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Color color = Color.white;
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public float characterSize = 1f;
        public TextAnchor anchor;
        public TextAlignment alignment;
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
    }
}
