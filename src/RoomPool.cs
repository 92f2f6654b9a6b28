/*
 * Hands out rooms of one type, and optionally one size, picked at random from a folder without
 * repeats until the list runs out and is refilled. The constructor chooses a file system source or
 * a Resources source based on FileHelper.ItReadsFromResources. Both sources turn the chosen file
 * into a Room through RoomTechnique.Load, which caches by path. TryGetRoom checks the request
 * against the pool's type and size before drawing.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class RoomPool
{
    interface IRoomPool
    {
        Room GetRoom();
    }

    class FileSystemPool : IRoomPool
    {
        string path;
        List<string> roomPathTable;

        public FileSystemPool(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// Draws a random path and removes it, so every file is used once before PopulateTable
        /// lists the folder again.
        /// </summary>
        public Room GetRoom()
        {
            if (roomPathTable == null || roomPathTable.Count == 0)
            {
                PopulateTable();
            }

            int random_index = Random.Range(0, roomPathTable.Count);
            // Timer wraps only the load and instantiation, labelled with the path.
            Timer.Begin();
            Room return_value = RoomTechnique.Load(roomPathTable[random_index]).InstantiateRoom();
            Timer.End("RoomTechnique.Load( " + roomPathTable[random_index] + " )");
            roomPathTable.RemoveAt(random_index);

            return return_value;
        }

        void PopulateTable()
        {
            if (roomPathTable == null)
            {
                roomPathTable = new List<string>();
            }

            roomPathTable.AddRange(Directory.GetFiles(FileHelper.GetFullPath(path)));
        }
    }

    class ResourcesPool : IRoomPool
    {
        string path;
        string prefix;
        int roomCount;
        List<int> roomNumberTable;
        List<TextAsset> roomAssetTable;
        bool loadOne;

        /// <summary>
        /// Boss rooms load every TextAsset under path; other types load numbered files named prefix
        /// + three-digit number + .json. Level 2 standard medium rooms, for instance, look for
        /// Lvl2_standard_medium_007.json inside a medium subfolder.
        /// </summary>
        public ResourcesPool(string path, RoomType room_type, RoomSize room_size, int room_count, int level)
        {
            switch (room_type)
            {
                case RoomType.Boss:
                    loadOne = false;
                    break;
                case RoomType.Standard:
                    // Only standard rooms get a size subfolder and the size in their prefix.
                    path = FileHelper.ConcatenatePath(path, room_size.ToString().ToLower());
                    prefix = "Lvl" + level + "_" + room_type.ToString().ToLower() + "_" + room_size.ToString().ToLower() + "_";
                    loadOne = true;
                    break;
                case RoomType.Building:
                    prefix = "Lvl" + level + "_shop_";
                    loadOne = true;
                    break;
                default:
                    prefix = "Lvl" + level + "_" + room_type.ToString().ToLower() + "_";
                    loadOne = true;
                    break;
            }

            this.path = path;
            this.roomCount = room_count;

            if (loadOne)
            {
                PopulateRoomNumberTable();
            }
        }

        public Room GetRoom()
        {
            if (loadOne)
            {
                return GetRoomLoadOne();
            }
            else
            {
                return GetRoomLoadAll();
            }
        }

        /// <summary>
        /// Same draw-without-repeat scheme, applied to room numbers 0 to roomCount - 1 and rebuilt
        /// once all are used.
        /// </summary>
        Room GetRoomLoadOne()
        {
            if (roomNumberTable.Count == 0)
            {
                PopulateRoomNumberTable();
            }

            int random_index = Random.Range(0, roomNumberTable.Count);
            int room_number = roomNumberTable[random_index];

            string room_path = FileHelper.ConcatenatePath(path, prefix + GetRoomNumberString(room_number) + ".json");
            TextAsset room_json = Resources.Load<TextAsset>(room_path);
            roomNumberTable.RemoveAt(random_index);

            return RoomTechnique.Load(room_path, room_json.text).InstantiateRoom();
        }

        void PopulateRoomNumberTable()
        {
            if (roomNumberTable == null)
            {
                roomNumberTable = new List<int>();
            }

            for (int index = 0; index < roomCount; index++)
            {
                roomNumberTable.Add(index);
            }
        }

        /// <summary>
        /// Loads all text assets under path once per cycle and removes each one as it is handed
        /// out.
        /// </summary>
        Room GetRoomLoadAll()
        {
            if (roomAssetTable == null || roomAssetTable.Count == 0)
            {
                PopulateTextAssetTable();
            }

            int random_index = Random.Range(0, roomAssetTable.Count);
            TextAsset room_json = roomAssetTable[random_index];
            roomAssetTable.RemoveAt(random_index);

            return RoomTechnique.Load(FileHelper.ConcatenatePath(path, room_json.name), room_json.text).InstantiateRoom();
        }

        void PopulateTextAssetTable()
        {
            if (roomAssetTable == null)
            {
                roomAssetTable = new List<TextAsset>();
            }

            roomAssetTable.AddRange(Resources.LoadAll<TextAsset>(path));
        }

        /// <summary>
        /// Left-pads to three digits: 7 gives 007, 42 gives 042, and 123 stays 123.
        /// </summary>
        string GetRoomNumberString(int room_number)
        {
            if (room_number < 10)
            {
                return "00" + room_number;
            }
            else if (room_number < 100)
            {
                return "0" + room_number;
            }
            else
            {
                return room_number.ToString();
            }
        }
    }

    IRoomPool roomPool;

    /// <summary>
    /// The source folder is path plus the lowercased room type.
    /// </summary>
    public RoomPool(LevelSetPiece.RoomData room_data, string path, int level)
    {
        this.Type = room_data.type;
        this.Size = room_data.size;

        if (FileHelper.ItReadsFromResources)
        {
            roomPool = new ResourcesPool(FileHelper.ConcatenatePath(path, Type.ToString().ToLower()), Type, Size, room_data.count, level);
        }
        else
        {
            roomPool = new FileSystemPool(FileHelper.ConcatenatePath(path, Type.ToString().ToLower()));
        }
    }

    public RoomType Type { get; private set; }

    public RoomSize Size { get; private set; }

    /// <summary>
    /// A pool with RoomSize.None serves any size. The room gets the requested size, the pool's
    /// type, and its name from its file name without extension.
    /// </summary>
    public bool TryGetRoom(RoomType type, RoomSize size, out Room room)
    {
        if (type == Type && (Size == RoomSize.None || size == Size))
        {
            room = roomPool.GetRoom();
            room.name = Path.GetFileNameWithoutExtension(room.Path);
            room.Type = Type;
            room.RoomSize = size;
            return true;
        }
        else
        {
            room = null;
            return false;
        }
    }
}
