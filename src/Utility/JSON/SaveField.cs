using System;

namespace Utility.JSON
{
    /// <summary>
    /// Marks a field of a Savable type as persisted.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SaveField : Attribute
    {
    }
}
