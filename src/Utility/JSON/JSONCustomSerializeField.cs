using System;

namespace Utility.JSON
{
    /// <summary>
    /// Marks a field that its declaring ICustomSerializer writes and reads itself. A non-public
    /// field with this attribute is serialized.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class JSONCustomSerializeField : Attribute
    {
    }
}
