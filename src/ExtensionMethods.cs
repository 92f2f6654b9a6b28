/*
 * Deep-copies an object by serializing it into memory with BinaryFormatter and deserializing the
 * copy. Every object in the graph must be serializable, and null input returns default(T).
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public static class ExtensionMethods
{
    public static T DeepClone<T>(this T obj)
    {
        if (obj == null)
            return default(T);
        using (var ms = new MemoryStream())
        {
            var formatter = new BinaryFormatter();
            formatter.Serialize(ms, obj);
            ms.Position = 0;

            return (T)formatter.Deserialize(ms);
        }
    }
}
