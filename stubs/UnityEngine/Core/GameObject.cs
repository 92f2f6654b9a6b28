// Engine stand-in: UnityEngine.GameObject, plain and headless: keeps its components, its place in the hierarchy and its active state.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each object's components in a list whose first entry is its Transform, walks the
    /// transform tree for child and parent lookups, and hands lifecycle messages, scene membership
    /// and scene-wide searches to Headless.
    /// </summary>
    public enum PrimitiveType
    {
        Sphere,
        Capsule,
        Cylinder,
        Cube,
        Plane,
        Quad
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Scene sceneOf;
        private bool activeSelfValue = true;

        public int layer;
        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which throws when a tag that is not
        /// defined in the project is assigned.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, null)
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            sceneOf = SceneManager.GetActiveScene();
            AddComponentInternal(new Transform(), false);
            Headless.Register(this);
            if (components != null)
            {
                foreach (Type type in components)
                {
                    AddComponent(type);
                }
            }
        }

        internal GameObject(string name, bool is_asset, Type transform_type)
        {
            this.name = name;
            sceneOf = is_asset ? Scene.None : SceneManager.GetActiveScene();
            AddComponentInternal((Transform)Activator.CreateInstance(transform_type), false);
            Headless.Register(this);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Scene scene
        {
            get { return transform.root.gameObject.sceneOf; }
        }

        internal void SetScene(Scene scene)
        {
            sceneOf = scene;
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (isDestroyed || !activeSelfValue)
                {
                    return false;
                }
                Transform parent = transform.parent;
                return parent == null ? true : parent.gameObject.activeInHierarchy;
            }
        }

        public bool isStatic { get; set; }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
            {
                return;
            }
            bool was_active = activeInHierarchy;
            activeSelfValue = value;
            bool is_active = activeInHierarchy;
            if (was_active != is_active)
            {
                Headless.OnHierarchyActiveChanged(this, is_active);
            }
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (!(transform is RectTransform) && type == typeof(RectTransform))
                {
                    RectTransform rect_transform = new RectTransform();
                    rect_transform.owner = this;
                    transform.MoveTo(rect_transform);
                    components[0] = rect_transform;
                }
                return transform;
            }
            Component component = (Component)Activator.CreateInstance(type, true);
            AddComponentInternal(component, true);
            return component;
        }

        internal void AddComponentInternal(Component component, bool send_messages)
        {
            component.owner = this;
            components.Add(component);
            foreach (object attribute in component.GetType().GetCustomAttributes(typeof(RequireComponent), true))
            {
                RequireComponent require = (RequireComponent)attribute;
                foreach (Type required in new Type[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required != null && !required.IsAbstract && GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }
            if (send_messages)
            {
                Headless.OnComponentAdded(component);
            }
        }

        internal void RemoveComponent(Component component)
        {
            components.Remove(component);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in components)
            {
                if (!component.isDestroyed && type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component component in components)
            {
                if (!component.isDestroyed && component.GetType().Name == type)
                {
                    return component;
                }
            }
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            CollectComponents(typeof(T), result, false, true);
            return result.ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> result = new List<Component>();
            CollectComponents(type, result, false, true);
            return result.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool include_inactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), include_inactive);
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
        }

        public Component GetComponentInChildren(Type type, bool include_inactive)
        {
            List<Component> result = new List<Component>();
            CollectComponents(type, result, true, include_inactive);
            return result.Count > 0 ? result[0] : null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool include_inactive)
        {
            List<T> result = new List<T>();
            CollectComponents(typeof(T), result, true, include_inactive);
            return result.ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> result)
        {
            result.Clear();
            CollectComponents(typeof(T), result, true, false);
        }

        public void GetComponentsInChildren<T>(bool include_inactive, List<T> result)
        {
            result.Clear();
            CollectComponents(typeof(T), result, true, include_inactive);
        }

        public T GetComponentInParent<T>()
        {
            Transform current = transform;
            while (current != null)
            {
                if (current.gameObject.activeInHierarchy || current.gameObject == this)
                {
                    T found = current.gameObject.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
                current = current.parent;
            }
            return default(T);
        }

        public T[] GetComponentsInParent<T>()
        {
            return GetComponentsInParent<T>(false);
        }

        public T[] GetComponentsInParent<T>(bool include_inactive)
        {
            List<T> result = new List<T>();
            Transform current = transform;
            while (current != null)
            {
                if (include_inactive || current.gameObject.activeInHierarchy)
                {
                    result.AddRange(current.gameObject.GetComponents<T>());
                }
                current = current.parent;
            }
            return result.ToArray();
        }

        private void CollectComponents<T>(Type type, List<T> result, bool recursive, bool include_inactive)
        {
            if (!include_inactive && !activeInHierarchy && recursive)
            {
                return;
            }
            foreach (Component component in components)
            {
                if (!component.isDestroyed && type.IsInstanceOfType(component))
                {
                    result.Add((T)(object)component);
                }
            }
            if (recursive)
            {
                foreach (Transform child in transform.children)
                {
                    child.gameObject.CollectComponents(type, result, true, include_inactive);
                }
            }
        }

        public void SendMessage(string method_name)
        {
            SendMessage(method_name, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string method_name, object value)
        {
            SendMessage(method_name, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string method_name, SendMessageOptions options)
        {
            SendMessage(method_name, null, options);
        }

        public void SendMessage(string method_name, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component component in components.ToArray())
            {
                if (component is MonoBehaviour && !component.isDestroyed)
                {
                    received |= Headless.SendMessage(component, method_name, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + method_name + " has no receiver!");
            }
        }

        /// <summary>
        /// The options argument is ignored, so a missing receiver is never reported, unlike Unity,
        /// which logs an error under RequireReceiver when no object in the tree receives the
        /// message.
        /// </summary>
        public void BroadcastMessage(string method_name, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            SendMessage(method_name, value, SendMessageOptions.DontRequireReceiver);
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.BroadcastMessage(method_name, value, SendMessageOptions.DontRequireReceiver);
            }
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                foreach (GameObject game_object in Headless.LiveGameObjects())
                {
                    if (game_object.transform.parent == null && game_object.activeInHierarchy)
                    {
                        string[] parts = name.TrimStart('/').Split(new char[] { '/' }, 2);
                        if (game_object.name == parts[0])
                        {
                            Transform found = parts.Length > 1 ? game_object.transform.Find(parts[1]) : game_object.transform;
                            if (found != null)
                            {
                                return found.gameObject;
                            }
                        }
                    }
                }
                return null;
            }
            foreach (GameObject game_object in Headless.LiveGameObjects())
            {
                if (game_object.name == name && game_object.activeInHierarchy)
                {
                    return game_object;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject game_object in Headless.LiveGameObjects())
            {
                if (game_object.tag == tag && game_object.activeInHierarchy)
                {
                    return game_object;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> result = new List<GameObject>();
            foreach (GameObject game_object in Headless.LiveGameObjects())
            {
                if (game_object.tag == tag && game_object.activeInHierarchy)
                {
                    result.Add(game_object);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// The mesh is a new empty Mesh rather than the primitive's shape, and only a Cube gets a
        /// collider; Unity gives every primitive its shape and a collider (sphere, capsule, box or
        /// mesh).
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject primitive = new GameObject(type.ToString());
            primitive.AddComponent<MeshFilter>().sharedMesh = new Mesh();
            primitive.AddComponent<MeshRenderer>();
            if (type == PrimitiveType.Cube)
            {
                primitive.AddComponent<BoxCollider>();
            }
            return primitive;
        }
    }
}
