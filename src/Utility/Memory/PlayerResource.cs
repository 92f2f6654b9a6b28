using System;
using UnityEngine;

namespace Utility.Memory
{
    /// <summary>
    /// A player prefab named by its Resources path, loaded on use.
    /// </summary>
    [Serializable]
    public class PlayerResource : StreamingResourceBase<Player>
    {
        public PlayerResource()
        {
        }

        public PlayerResource(string path) : base(path)
        {
        }

        /// <summary>
        /// A new instance of the prefab; null when the prefab cannot be loaded.
        /// </summary>
        public Player Instantiate()
        {
            Player prefab = Prefab;

            return prefab == null ? null : UnityEngine.Object.Instantiate(prefab);
        }
    }
}
