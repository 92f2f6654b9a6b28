using System;

namespace Utility.Memory
{
    /// <summary>
    /// A tileset prefab named by its Resources path, loaded on use.
    /// </summary>
    [Serializable]
    public class TilesetResource : StreamingResourceBase<Tileset>
    {
        public TilesetResource()
        {
        }

        public TilesetResource(string path) : base(path)
        {
        }
    }
}
