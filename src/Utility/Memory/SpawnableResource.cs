using System;
using UnityEngine;

namespace Utility.Memory
{
    /// <summary>
    /// A spawnable prefab named by its Resources path, loaded on use.
    /// </summary>
    [Serializable]
    public class SpawnableResource : StreamingResourceBase<TileBehaviour>
    {
        public SpawnableResource()
        {
        }

        public SpawnableResource(string path) : base(path)
        {
        }

        /// <summary>
        /// A new instance of the prefab; null when the prefab cannot be loaded.
        /// </summary>
        public TileBehaviour Instantiate()
        {
            TileBehaviour prefab = Prefab;

            return prefab == null ? null : UnityEngine.Object.Instantiate(prefab);
        }
    }
}
