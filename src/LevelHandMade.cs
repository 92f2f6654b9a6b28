using System;
using System.IO;
using Utility.JSON;

/// <summary>
/// A level loaded as a whole from a JSON file.
/// </summary>
public class LevelHandMade : LevelTechnique
{
    public LevelHandMade(string path)
    {
        // Directories are rejected, and a missing path throws from File.GetAttributes.
        if((File.GetAttributes(path) & FileAttributes.Directory) == FileAttributes.Directory)
            throw new NotSupportedException();

        Path = path;
    }

    protected override Level InternalInstantiateLevel(int seed)
    {
        var reader = new JSONReader();
        // The whole level, rooms and links included, comes from one JSON file.
        return reader.Deserialize<Level>(FileHelper.ReadJSON(Path));
    }
}
