/*
 * Base for ways of producing rooms: InstantiateRoom asks the subclass for a room and stamps it
 * with the technique's path. Load reads a technique from JSON text or from a file and keeps it in
 * a static cache keyed by path, so later loads of the same path return that same instance.
 */
using UnityEngine;
using System.Collections.Generic;
using Utility.JSON;

public abstract class RoomTechnique
{
    protected RoomTechnique()
    {
    }

    public string Path { get; set; }
    public Room InstantiateRoom()
    {
        Room instance = InternalInstantiateRoom();
        instance.Path = Path;
        return instance;
    }

    protected abstract Room InternalInstantiateRoom();

    static Dictionary<string, RoomTechnique> techniqueCache;

    /// <summary>
    /// On a cache hit the json argument is ignored; on a miss with null json, the file at path is
    /// read.
    /// </summary>
    public static RoomTechnique Load(string path, string json = null)
    {
        if (techniqueCache != null && techniqueCache.ContainsKey(path))
        {
            return techniqueCache[path];
        }

        JSONReader reader = new JSONReader();
        RoomTechnique document;

        if (json == null)
        {
            document = reader.Deserialize<JSONSerializableBase<RoomTechnique>>(FileHelper.ReadJSON(path)).Instance;
        }
        else
        {
            document = reader.Deserialize<JSONSerializableBase<RoomTechnique>>(json).Instance;
        }

        document.Path = path;

        if (techniqueCache == null)
        {
            techniqueCache = new Dictionary<string, RoomTechnique>();
        }

        techniqueCache.Add(path, document);
        return document;
    }

    /// <summary>
    /// The cache is created by the first Load, so this needs at least one Load beforehand.
    /// </summary>
    public static void ClearCache()
    {
        techniqueCache.Clear();
    }
}
