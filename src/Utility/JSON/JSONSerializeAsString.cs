using System;

namespace Utility.JSON
{
    /// <summary>
    /// Marks a field written as a string: an enum by its member name, a number in the invariant
    /// culture, any other value by its ToString and read back through its static Parse(string) or
    /// a constructor taking a string. Applies to the elements of an array or list. A non-public
    /// field with this attribute is serialized.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class JSONSerializeAsString : Attribute
    {
    }
}
