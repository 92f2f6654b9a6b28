/*
 * Maps a level path to a cached LevelTechnique: a path lacking a file name or an extension is
 * deserialized from JSON read from its "presets" subfolder, and any other path becomes a
 * LevelHandMade. InstantiateLevel then passes its seed to the subclass.
 */
using System.Collections.Generic;
using System.IO;
using Utility.IO;
using Utility.JSON;

public abstract class LevelTechnique {
    private static Dictionary<string, LevelTechnique> techniqueCache;

    protected LevelTechnique () { }

    public string Path { get; set; }

    public Level InstantiateLevel (int seed) {
        var level = InternalInstantiateLevel (seed);
        return level;
    }

    public static LevelTechnique Load (string path) {
        // The key is normalized first, so different spellings of one path share a cache entry.
        path = PathHelper.GetRelativePath (path);
        if (techniqueCache != null && techniqueCache.ContainsKey (path)) { return techniqueCache[path]; }

        LevelTechnique technique;
        // For example, "Levels/forest" has no extension, so it takes the preset branch.
        if (System.IO.Path.GetFileName (path).Length == 0 || System.IO.Path.GetExtension (path).Length == 0) {
            var reader = new JSONReader ();
            technique = reader.Deserialize<JSONSerializableBase<LevelTechnique>> (FileHelper.ReadRandomJSON (FileHelper.ConcatenatePath (new string[] { path, "presets" }))).Instance;
            technique.Path = path;
        } else {
            technique = new LevelHandMade (path);
        }

        if (techniqueCache == null) {
            techniqueCache = new Dictionary<string, LevelTechnique> ();
        }
        techniqueCache.Add (path, technique);

        return technique;
    }

    public static void ClearCache () {
        if (techniqueCache != null) {
            techniqueCache.Clear ();
        }
    }

    protected abstract Level InternalInstantiateLevel (int seed);
}
