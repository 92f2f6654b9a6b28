/*
 * Resolves and reads game text files from one of two places, chosen by a static flag: Unity
 * Resources, where paths drop their extension, or disk under a Data folder. GetFullPath and
 * ConcatenatePath shape paths for the current mode, and ReadJSON and ReadRandomJSON load through
 * them. ReadJSONEvaluateFromResources chooses the mode from the path prefix for one read, then
 * restores the flag. The flag must be set before the other calls.
 */
using UnityEngine;

using Path = System.IO.Path;
using File = System.IO.File;
using Directory = System.IO.Directory;

public class FileHelper
{
    private static bool itReadsFromResources;

    public static bool ItReadsFromResources {
        get { return FileHelper.itReadsFromResources; }
        set { FileHelper.itReadsFromResources = value; }
    }


    public static string GetFullPath(string path)
    {
        // In Resources mode the extension is dropped: Levels/buildings/shop.json becomes
        // Levels/buildings/shop, joined with the platform separator.
        if (FileHelper.ItReadsFromResources) {
            return Path.GetDirectoryName(path) + Path.DirectorySeparatorChar +
                Path.GetFileNameWithoutExtension(path);
        } else {
            // In disk mode, Data is prefixed unless the path already starts with it, in any case
            // and with either separator; data/x.json is kept as given.
            if (path.StartsWith("Data" + Path.DirectorySeparatorChar, System.StringComparison.OrdinalIgnoreCase) ||
                path.StartsWith("Data" + Path.AltDirectorySeparatorChar, System.StringComparison.OrdinalIgnoreCase)) {
                return path;
            } else {
                return FileHelper.ConcatenatePath("Data", path);
            }
        }
    }

    public static string ConcatenatePath(params string[] path_parts)
    {
        string path = string.Empty;
        foreach (var part in path_parts) {
            // Empty parts are skipped. A part with an extension or a trailing separator is
            // appended as it is, and any other part gets a separator added. Example: Levels,
            // buildings and shop.json give Levels/buildings/shop.json where the separator is '/'.
            if (part.Length == 0) {
                continue;
            } else if (Path.HasExtension(part) || part[part.Length - 1] == Path.DirectorySeparatorChar) {
                path += part;
            } else {
                path += part + Path.DirectorySeparatorChar;
            }
        }

        if (FileHelper.ItReadsFromResources) {
            return Path.GetDirectoryName(path) + Path.DirectorySeparatorChar +
                Path.GetFileNameWithoutExtension(path);
        } else {
            return path;
        }
    }

    public static string ReadJSONEvaluateFromResources(string path)
    {
        // Backslashes, doubled or single, become forward slashes before the prefix test.
        path = path.Replace(@"\\", "/");
        path = path.Replace(@"\", "/");

        bool it_previously_read_from_resources = FileHelper.itReadsFromResources;

        if (path.ToLower().StartsWith("assets/resources/")) {
            // 17 is the length of assets/resources/, so what remains is a path relative to
            // Resources.
            path = path.Remove(0, 17);
            FileHelper.ItReadsFromResources = true;
        } else if (path.ToLower().StartsWith("data/")) {
            FileHelper.ItReadsFromResources = false;
        } else {
            throw new System.NotSupportedException();
        }

        string json;
        // The finally block restores the previous mode even when the read throws.
        try {
            json = ReadJSON(path);
        } finally {
            FileHelper.ItReadsFromResources = it_previously_read_from_resources;
        }

        return json;
    }

    public static string ReadJSON(string path)
    {
        if (FileHelper.ItReadsFromResources) {
            var full_path = FileHelper.GetFullPath(path);
            var text_asset = Resources.Load<TextAsset>(full_path);
            // Resources.Load returns null for a missing asset; this check turns that into an
            // exception that names the resolved path.
            if (text_asset == null) {
                throw new System.Exception(
                    "Unable to load from resources: " + full_path
                );
            }

            return text_asset.text;
        } else {
            return File.ReadAllText(FileHelper.GetFullPath(path));
        }
    }

    public static string ReadRandomJSON(string path)
    {
        // Picks one file at random from the resolved folder: any TextAsset under it in Resources
        // mode, or any file in it on disk. For an empty folder, Random.Range(0, 0) returns 0 and
        // the index then throws.
        if (FileHelper.itReadsFromResources) {
            var path_table = Resources.LoadAll<TextAsset>(FileHelper.GetFullPath(path));

            return path_table[Random.Range(0, path_table.Length)].text;
        } else {
            var path_table = Directory.GetFiles(FileHelper.GetFullPath(path));

            return File.ReadAllText(path_table[Random.Range(0, path_table.Length)]);
        }
    }

    public static string ReadBuildingText()
    {
        // In Resources mode ConcatenatePath already drops .json; in disk mode GetFullPath adds the
        // Data prefix.
        return FileHelper.ReadJSON(
            FileHelper.ConcatenatePath("Levels", "buildings", "shop.json")
        );
    }
}
