using System;

namespace Utility.JSON
{
    /// <summary>
    /// Marks a field whose value is always written with its type name, so that it reads back as
    /// the same type: {"$type": name, "$value": value}. A non-public field with this attribute is
    /// serialized. A value whose type differs from its field's type carries its type anyway.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class JSONSerializeWithType : Attribute
    {
    }
}
