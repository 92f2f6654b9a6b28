using System;

namespace Utility.Memory
{
    /// <summary>
    /// Marks a field holding a streamed resource (TilesetResource, SpriteResource, PlayerResource,
    /// SpawnableResource) and names the type of the asset the resource stands for.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class StreamingResourceAttribute : Attribute
    {
        public StreamingResourceAttribute(Type resource_type)
        {
            ResourceType = resource_type;
        }

        /// <summary>
        /// The type of the asset the marked field loads.
        /// </summary>
        public Type ResourceType { get; private set; }
    }
}
