using System.Reflection;

namespace Utility.JSON
{
    /// <summary>
    /// Implemented by a type that writes and reads some of its own fields. JSONWriter and
    /// JSONReader hand each of its fields marked JSONCustomSerializeField to these methods instead
    /// of writing or reading the field themselves.
    /// </summary>
    public interface ICustomSerializer
    {
        /// <summary>
        /// Writes the field through writer.SerializeField(value, name). Writing nothing leaves the
        /// field out of the text; DeserializeField is then not called for it on reading.
        /// </summary>
        void SerializeField(FieldInfo field_info, JSONWriter writer);

        /// <summary>
        /// Reads the field back through reader.DeserializeField(type), which reads the value written
        /// under the field's name.
        /// </summary>
        void DeserializeField(FieldInfo field_info, JSONReader reader);
    }
}
