/*
 * Closes and opens the entrances of a room. Generate builds one RoomEntrance object per qualifying
 * connection and subscribes to its trigger, so walking into any entrance closes all of them, not
 * instantly. Unlock opens them again once a lock has happened.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RoomLock
{
    bool hasLocked;
    List<RoomEntrance> roomEntranceTable;

    public RoomLock()
    {
    }

    public void Initialize(Room room)
    {
        hasLocked = false;
    }

    public void Generate(Room room, bool it_locks, bool locked)
    {
        if (room.ConnectionTable == null)
        {
            return;
        }

        if (roomEntranceTable == null)
        {
            roomEntranceTable = new List<RoomEntrance>();
        }
        else
        {
            roomEntranceTable.Clear();
        }

        foreach (KeyValuePair<Point, Room.Connection> pair in room.ConnectionTable)
        {
            bool connects_to_boss_room = pair.Value.room != null && pair.Value.room.ItIsBossRoom;
            bool connects_to_secret_room = pair.Value.room != null && pair.Value.room.ItIsSecretRoom;

            // With it_locks, every connection except one to a boss room gets an entrance;
            // connections to a secret room get one whether or not the room locks.
            if ((it_locks && connects_to_boss_room == false) || connects_to_secret_room)
            {
                RoomEntrance new_entrance = new GameObject().AddComponent<RoomEntrance>();
                new_entrance.Initialize(room, pair.Value.room, pair.Key, pair.Value.location);
                new_entrance.OnTriggerEnter.AddListener(OnTriggerEnter);
                roomEntranceTable.Add(new_entrance);
            }
        }

        // A room with no enemies counts as already locked, so Unlock works there even before any
        // Lock call.
        hasLocked = room.EnemyCount == 0;

        if (locked)
        {
            Lock(true);
        }
    }

    public void OnTriggerEnter()
    {
        Lock(false);
    }

    public void Lock(bool instant = false)
    {
        if (roomEntranceTable != null)
        {
            foreach (RoomEntrance entrance in roomEntranceTable)
            {
                entrance.Close(instant);
            }

            // Set only when entrances exist.
            hasLocked = true;
        }
    }

    /// <summary>
    /// hasLocked stays true afterwards, so repeated calls open the entrances again.
    /// </summary>
    public void Unlock()
    {
        if (hasLocked == false)
        {
            return;
        }

        foreach (RoomEntrance entrance in roomEntranceTable)
        {
            entrance.Open();
        }
    }
}
