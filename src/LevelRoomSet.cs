using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// A set of Rooms.
/// </summary>
public class LevelRoomSet
{
    string directory;
    string[] pathTable;

    public string DirectoryPath { get { return directory; } set { directory = value; } }


    /// <summary>
    /// Constructor.
    /// </summary>
    public LevelRoomSet()
    {

    }

    /// <summary>
    /// Load all the rooms in the directory defined in path.
    /// </summary>
    public bool LoadDirectory()
    {
        return LoadDirectory(directory);
    }

    public bool LoadDirectory(string directory)
    {
        // The directory is resolved against the process working directory.
        string fullPath = Directory.GetCurrentDirectory() + "/" + directory;

        // A set loads once. A second call fails and keeps the existing paths.
        if(pathTable != null)
        {
            Debug.Log("Unable to load LevelRoomSet from directory. It already contains preset rooms");
            return false;
        }

        if(directory == null || !Directory.Exists(fullPath))
        {
            Debug.Log("Director '" + directory + "' does not exist");
            return false;
        }

        // Only .json files directly in the folder are taken; subfolders are not searched.
        pathTable = Directory.GetFiles(fullPath, "*.json");
        if(pathTable == null || pathTable.Length == 0)
        {
            Debug.Log("No rooms found in directory'" + directory + "'");
            return false;
        }

        return true;   
    }

    /// <summary>
    /// Add a new room from a file path.
    /// </summary>
    /// <param name="path_to_room">File path.</param>
    public void AddRoom(string path_to_room)
    {
        // A path to a missing file is ignored with no message.
        if(File.Exists(path_to_room))
        {
            List<string> path_list;
            if(pathTable == null)
            {
                path_list = new List<string>();
            }
            else
            {
                path_list = new List<string>(pathTable);
            }

            path_list.Add(path_to_room);

            // The array is rebuilt on each add.
            pathTable = path_list.ToArray();
        }
    }

    /// <summary>
    /// Get an instance of room from a random room path.
    /// </summary>
    public Room GetRoomInstance()
    {
        if(pathTable != null && pathTable.Length > 0)
        {
            // Each call picks a path at random, so the same room file may appear many times in one
            // level.
            RoomTechnique technique = RoomTechnique.Load(pathTable[Random.Range(0, pathTable.Length)]);
            return technique.InstantiateRoom();
        }
        else
        {
            throw new System.NotImplementedException("Room path table was not properly initialized");
        }
    }
}
