// Engine stand-in: UnityEngine.Resources over the folder Assets/Resources. A .json/.txt/.bytes file is a TextAsset; a
// missing sprite, texture, material, font, mesh or clip is a blank placeholder; a prefab or ScriptableObject is one
// small JSON file naming its type and serialized field values (AssetLoader). Anything else missing gives null.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        private static readonly string[] textExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml" };

        internal static void ClearCache()
        {
            cache.Clear();
        }

        private static bool IsPlaceholderType(Type type)
        {
            return typeof(Sprite) == type || typeof(Texture).IsAssignableFrom(type) || typeof(Material) == type || typeof(Font) == type || typeof(Mesh) == type || typeof(AnimationClip) == type || typeof(AudioClip) == type || typeof(Shader) == type;
        }

        private static Object Placeholder(Type type, string path)
        {
            Object placeholder;
            if (type == typeof(Sprite))
            {
                placeholder = new Sprite();
            }
            else if (typeof(Texture).IsAssignableFrom(type))
            {
                placeholder = new Texture2D(1, 1);
            }
            else if (type == typeof(AudioClip))
            {
                placeholder = AudioClip.Create(Path.GetFileName(path), 44100, 1, 44100, false);
            }
            else
            {
                placeholder = (Object)Activator.CreateInstance(type, true);
            }
            placeholder.name = Path.GetFileName(path);
            return placeholder;
        }

        private static string FindFile(string path)
        {
            string full = Path.Combine(Headless.ResourcesPath, path.Replace('\\', '/'));
            if (File.Exists(full + ".json"))
            {
                return full + ".json";
            }
            foreach (string extension in textExtensions)
            {
                if (File.Exists(full + extension))
                {
                    return full + extension;
                }
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type type)
        {
            string key = type.FullName + "|" + path;
            Object cached;
            if (cache.TryGetValue(key, out cached) && cached != null)
            {
                return cached;
            }
            Object loaded = LoadUncached(path, type);
            if (loaded != null)
            {
                cache[key] = loaded;
            }
            return loaded;
        }

        private static Object LoadUncached(string path, Type type)
        {
            string file = FindFile(path);
            if (file == null)
            {
                return IsPlaceholderType(type) ? Placeholder(type, path) : null;
            }
            if (type == typeof(TextAsset))
            {
                TextAsset text = new TextAsset(File.ReadAllBytes(file));
                text.name = Path.GetFileNameWithoutExtension(file);
                return text;
            }
            if (IsPlaceholderType(type))
            {
                return Placeholder(type, path);
            }
            if (file.EndsWith(".json") && AssetLoader.IsAssetFile(file))
            {
                Object asset = AssetLoader.Load(file);
                if (asset != null && type.IsInstanceOfType(asset))
                {
                    return asset;
                }
                GameObject prefab = asset as GameObject;
                if (prefab != null && typeof(Component).IsAssignableFrom(type))
                {
                    return prefab.GetComponent(type);
                }
                return null;
            }
            if (type == typeof(Object))
            {
                TextAsset text = new TextAsset(File.ReadAllBytes(file));
                text.name = Path.GetFileNameWithoutExtension(file);
                return text;
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> result = new List<T>();
            foreach (Object loaded in LoadAll(path, typeof(T)))
            {
                result.Add((T)loaded);
            }
            return result.ToArray();
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(Object));
        }

        public static Object[] LoadAll(string path, Type type)
        {
            List<Object> result = new List<Object>();
            string folder = Path.Combine(Headless.ResourcesPath, path.Replace('\\', '/'));
            if (Directory.Exists(folder))
            {
                List<string> files = new List<string>(Directory.GetFiles(folder, "*", SearchOption.AllDirectories));
                files.Sort(StringComparer.Ordinal);
                foreach (string file in files)
                {
                    string relative = Path.GetRelativePath(Headless.ResourcesPath, file).Replace('\\', '/');
                    string without_extension = relative.Substring(0, relative.Length - Path.GetExtension(relative).Length);
                    Object loaded = Load(without_extension, type);
                    if (loaded != null && !result.Contains(loaded))
                    {
                        result.Add(loaded);
                    }
                }
            }
            else
            {
                Object single = Load(path, type);
                if (single != null)
                {
                    result.Add(single);
                }
            }
            return result.ToArray();
        }

        public static ResourceRequest LoadAsync(string path)
        {
            return LoadAsync(path, typeof(Object));
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return LoadAsync(path, typeof(T));
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest request = new ResourceRequest();
            request.assetValue = Load(path, type);
            request.Complete();
            return request;
        }

        public static T GetBuiltinResource<T>(string path) where T : Object
        {
            return (T)GetBuiltinResource(typeof(T), path);
        }

        public static Object GetBuiltinResource(Type type, string path)
        {
            return Placeholder(type, path);
        }

        public static void UnloadAsset(Object asset)
        {
            foreach (KeyValuePair<string, Object> pair in new List<KeyValuePair<string, Object>>(cache))
            {
                if (pair.Value == asset)
                {
                    cache.Remove(pair.Key);
                }
            }
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation operation = new AsyncOperation();
            operation.Complete();
            return operation;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object assetValue;

        public Object asset
        {
            get { return assetValue; }
        }
    }
}
