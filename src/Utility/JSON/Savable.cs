using System;

namespace Utility.JSON
{
    /// <summary>
    /// Marks a type of which only the fields marked SaveField are persisted.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public class Savable : Attribute
    {
    }
}
