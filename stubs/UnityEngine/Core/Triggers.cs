// Engine stand-in: trigger messages. Once a frame, after FixedUpdate, colliders that overlap (world bounds) where one
// is a trigger and one of the two has a Rigidbody (on its object or a parent) get OnTriggerEnter, OnTriggerStay and
// OnTriggerExit with the other collider, as in Unity. Nothing else of physics is simulated.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Triggers
    {
        private static HashSet<long> touching = new HashSet<long>();
        private static readonly Dictionary<long, KeyValuePair<Collider, Collider>> pairs = new Dictionary<long, KeyValuePair<Collider, Collider>>();

        internal static void Reset()
        {
            touching.Clear();
            pairs.Clear();
        }

        private static bool HasRigidbody(Collider collider)
        {
            return collider.GetComponentInParent<Rigidbody>() != null;
        }

        /// <summary>
        /// Overlap is tested only on axis-aligned boxes built here. A BoxCollider's rotation is
        /// ignored, a SphereCollider counts as the cube around it, and any other collider type
        /// becomes a box of the transform's lossy scale around its position. Unity tests the real
        /// shapes.
        /// </summary>
        internal static Bounds WorldBounds(Collider collider)
        {
            Transform transform = collider.transform;
            BoxCollider box = collider as BoxCollider;
            if (box != null)
            {
                Vector3 size = Vector3.Scale(box.size, transform.lossyScale);
                return new Bounds(transform.TransformPoint(box.center), new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)));
            }
            SphereCollider sphere = collider as SphereCollider;
            if (sphere != null)
            {
                Vector3 scale = transform.lossyScale;
                float diameter = 2f * sphere.radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
                return new Bounds(transform.TransformPoint(sphere.center), new Vector3(diameter, diameter, diameter));
            }
            return new Bounds(transform.position, transform.lossyScale);
        }

        private static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 a_min = a.min;
            Vector3 a_max = a.max;
            Vector3 b_min = b.min;
            Vector3 b_max = b.max;
            return a_min.x < b_max.x && b_min.x < a_max.x && a_min.y < b_max.y && b_min.y < a_max.y && a_min.z < b_max.z && b_min.z < a_max.z;
        }

        private static long Key(Collider a, Collider b)
        {
            int first = a.GetInstanceID();
            int second = b.GetInstanceID();
            return first < second ? ((long)first << 32) | (uint)second : ((long)second << 32) | (uint)first;
        }

        private static void Send(Collider receiver, Collider other, string message)
        {
            if (receiver == null || other == null)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in receiver.gameObject.GetComponents<MonoBehaviour>())
            {
                if (behaviour.isActiveAndEnabled)
                {
                    Headless.SendMessage(behaviour, message, other);
                }
            }
        }

        private static bool IsLive(Collider collider)
        {
            return collider != null && collider.enabled && collider.gameObject.activeInHierarchy;
        }

        internal static void Step()
        {
            List<Collider> colliders = new List<Collider>(Object.FindObjectsOfType<Collider>());
            List<Collider> live = colliders.FindAll(IsLive);
            HashSet<long> now = new HashSet<long>();
            foreach (Collider trigger in live)
            {
                if (!trigger.isTrigger)
                {
                    continue;
                }
                Bounds trigger_bounds = WorldBounds(trigger);
                bool trigger_has_body = HasRigidbody(trigger);
                foreach (Collider other in live)
                {
                    if (other == trigger || other.gameObject == trigger.gameObject || (other.isTrigger && other.GetInstanceID() < trigger.GetInstanceID()))
                    {
                        continue;
                    }
                    if (!trigger_has_body && !HasRigidbody(other))
                    {
                        continue;
                    }
                    if (Overlap(trigger_bounds, WorldBounds(other)))
                    {
                        long key = Key(trigger, other);
                        now.Add(key);
                        pairs[key] = new KeyValuePair<Collider, Collider>(trigger, other);
                    }
                }
            }
            foreach (long key in now)
            {
                KeyValuePair<Collider, Collider> pair = pairs[key];
                string message = touching.Contains(key) ? "OnTriggerStay" : "OnTriggerEnter";
                Send(pair.Key, pair.Value, message);
                Send(pair.Value, pair.Key, message);
            }
            foreach (long key in touching)
            {
                if (!now.Contains(key))
                {
                    KeyValuePair<Collider, Collider> pair = pairs[key];
                    Send(pair.Key, pair.Value, "OnTriggerExit");
                    Send(pair.Value, pair.Key, "OnTriggerExit");
                    pairs.Remove(key);
                }
            }
            touching = now;
        }
    }
}
