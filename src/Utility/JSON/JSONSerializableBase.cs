using System;

namespace Utility.JSON
{
    /// <summary>
    /// Wraps a value so that it is written with its type and reads back as that type, for example
    /// a RoomSetPiece held as a RoomTechnique, or a boxed int held as an object.
    /// </summary>
    [Serializable]
    public class JSONSerializableBase<T>
    {
        [JSONSerializeWithType]
        private T instance;

        /// <summary>
        /// Used by JSONReader.
        /// </summary>
        private JSONSerializableBase()
        {
        }

        /// <summary>
        /// Wraps value.
        /// </summary>
        public JSONSerializableBase(T value)
        {
            this.instance = value;
        }

        /// <summary>
        /// The wrapped value.
        /// </summary>
        public T Instance { get { return this.instance; } }
    }
}
