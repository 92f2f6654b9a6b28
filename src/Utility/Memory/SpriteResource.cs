using System;
using UnityEngine;

namespace Utility.Memory
{
    /// <summary>
    /// A sprite named by its Resources path, loaded on use.
    /// </summary>
    [Serializable]
    public class SpriteResource : StreamingResourceBase<Sprite>
    {
        public SpriteResource()
        {
        }

        public SpriteResource(string path) : base(path)
        {
        }
    }
}
