using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Utility.Memory
{
    /// <summary>
    /// A resource names its asset by a path under Resources and loads it only when it is used. A
    /// resource can also be handed its asset directly (SetResource), e.g. from a loaded scene.
    /// </summary>
    [Serializable]
    public abstract class StreamingResourceBase<T> where T : Object
    {
        /// <summary>
        /// Path of the asset under Resources, without extension.
        /// </summary>
        [SerializeField]
        protected string path;

        [NonSerialized]
        private T resource;

        protected StreamingResourceBase()
        {
        }

        protected StreamingResourceBase(string path)
        {
            this.path = path;
        }

        public string Path
        {
            get { return path; }
        }

        /// <summary>
        /// The asset's name once loaded; before that the last section of the path.
        /// </summary>
        public string name
        {
            get
            {
                if (resource != null)
                {
                    return resource.name;
                }
                return string.IsNullOrEmpty(path) ? string.Empty : System.IO.Path.GetFileName(path);
            }
        }

        /// <summary>
        /// True when the resource names no asset and holds none.
        /// </summary>
        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(path) && resource == null; }
        }

        public bool IsLoaded
        {
            get { return resource != null; }
        }

        /// <summary>
        /// The asset, loaded through Resources on first use. Null when the path names no asset.
        /// </summary>
        public T Prefab
        {
            get
            {
                if (resource == null && !string.IsNullOrEmpty(path))
                {
                    resource = Resources.Load<T>(path);

                    if (resource == null)
                    {
                        Debug.LogError("Unable to load " + typeof(T).Name + " from resources: " + path);
                    }
                }
                return resource;
            }
        }

        /// <summary>
        /// Hands the resource an asset that is already loaded. Null is ignored.
        /// </summary>
        public void SetResource(T asset)
        {
            if (asset != null)
            {
                resource = asset;
            }
        }

        /// <summary>
        /// Drops the loaded asset; the next use of Prefab loads it again from its path. With
        /// unload_unused_assets, Resources also frees what is no longer referenced.
        /// </summary>
        public void Unload(bool unload_unused_assets)
        {
            resource = null;

            if (unload_unused_assets)
            {
                Resources.UnloadUnusedAssets();
            }
        }
    }
}
