// Engine stand-in: what Instantiate does: clones a GameObject hierarchy with its components' serialized fields (public
// and [SerializeField]); references into the original hierarchy point into the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Copies what Object.Instantiate does: it builds a matching hierarchy, maps each original
    /// object to its copy, and then copies serialized fields through that map.
    /// </summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool world_space, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.isDestroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if (source == null && original is Component)
            {
                source = ((Component)original).gameObject;
            }
            if (source == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject)
                {
                    Headless.RegisterAsset(copy);
                    // As in Unity, the copy of a ScriptableObject gets Awake and OnEnable.
                    Headless.InvokeAssetMessage(copy, "Awake");
                    Headless.InvokeAssetMessage(copy, "OnEnable");
                }
                return copy;
            }

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CreateCopies(source, map);
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            clone.name = source.name + "(Clone)";
            if (parent != null)
            {
                clone.transform.AttachClone(parent);
                clone.SetScene(parent.gameObject.scene);
                if (world_space && !position.HasValue)
                {
                    clone.transform.position = source.transform.position;
                    clone.transform.rotation = source.transform.rotation;
                }
            }
            if (position.HasValue)
            {
                clone.transform.position = position.Value;
                clone.transform.rotation = rotation.Value;
            }
            Headless.SendAwakeAndEnable(clone);
            return (Object)map[original];
        }

        private static GameObject CreateCopies(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name, false, source.transform.GetType());
            copy.layer = source.layer;
            copy.tag = source.tag;
            if (!source.activeSelf)
            {
                copy.SetActive(false);
            }
            map[source] = copy;
            Transform source_transform = source.transform;
            Transform copy_transform = copy.transform;
            map[source_transform] = copy_transform;
            copy_transform.localPosition = source_transform.localPosition;
            copy_transform.localRotation = source_transform.localRotation;
            copy_transform.localScale = source_transform.localScale;
            if (source_transform is RectTransform)
            {
                CopyFields(source_transform, copy_transform, map);
            }
            foreach (Component component in source.components.ToArray())
            {
                if (component is Transform || component.isDestroyed)
                {
                    continue;
                }
                Component component_copy = (Component)Activator.CreateInstance(component.GetType(), true);
                component_copy.owner = copy;
                copy.components.Add(component_copy);
                if (component is Behaviour && !((Behaviour)component).enabled)
                {
                    ((Behaviour)component_copy).enabled = false;
                }
                map[component] = component_copy;
            }
            foreach (Transform child in source_transform.children.ToArray())
            {
                GameObject child_copy = CreateCopies(child.gameObject, map);
                child_copy.transform.AttachClone(copy_transform);
            }
            return copy;
        }

        private static bool IsSerialized(FieldInfo field)
        {
            if (field.IsStatic || field.IsInitOnly || field.IsNotSerialized || field.IsLiteral)
            {
                return false;
            }
            if (typeof(Delegate).IsAssignableFrom(field.FieldType))
            {
                return false;
            }
            return field.IsPublic || field.IsDefined(typeof(SerializeField), true);
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type current = type; current != null && current != typeof(object) && current != typeof(Object) && current != typeof(Component) && current != typeof(Behaviour) && current != typeof(MonoBehaviour) && current != typeof(ScriptableObject); current = current.BaseType)
            {
                foreach (FieldInfo field in current.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(field))
                    {
                        yield return field;
                    }
                }
            }
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (FieldInfo field in SerializedFields(source.GetType()))
            {
                field.SetValue(target, CopyValue(field.GetValue(source), map, 0));
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null || depth > 10)
            {
                return value;
            }
            Object unity_object = value as Object;
            if (unity_object != null || value is Object)
            {
                object mapped;
                return map.TryGetValue(value, out mapped) ? mapped : value;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal)
            {
                return value;
            }
            // Structs are returned as they are, so object references inside them still point into
            // the original hierarchy, whereas Unity remaps them.
            if (type.IsValueType)
            {
                return value;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)value;
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object element in list)
                {
                    copy.Add(CopyValue(element, map, depth + 1));
                }
                return copy;
            }
            // An event comes out empty here, whereas Unity's Instantiate copies its persistent
            // listeners.
            if (value is Events.UnityEventBase)
            {
                return Activator.CreateInstance(type, true);
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !(value is IDictionary) && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object copy = Activator.CreateInstance(type, true);
                foreach (FieldInfo field in SerializedFields(type))
                {
                    field.SetValue(copy, CopyValue(field.GetValue(value), map, depth + 1));
                }
                return copy;
            }
            return value;
        }
    }
}
