/*
 * Spawns into a room at a transform; it can also unspawn, dispose and clone itself.
 */
using UnityEngine;

public interface ISpawner
{
	bool ItIsEnemySpawner { get;}

    void Initialize(Room room);
    void Spawn(Room room, Transform transform);

    void Unspawn();
    void Dispose();

    ISpawner Clone();
}
