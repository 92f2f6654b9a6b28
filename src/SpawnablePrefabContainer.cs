/*
 * An asset that lists the spawnable prefabs and finds one by type with a linear search.
 */
using UnityEngine;

public class SpawnablePrefabContainer : ScriptableObject
{

    #region Fields
    [SerializeField]
    SpawnablePrefabBase[] spawnablePrefabTable;

    #endregion


    #region Methods

    public SpawnablePrefabBase GetSpawnablePrefab(SpawnableType spawnable_type)
    {
        foreach (SpawnablePrefabBase gameobject in spawnablePrefabTable)
        {
            // Null entries in the array are logged and skipped, so one missing asset does not stop
            // the lookup.
            if (gameobject == null)
            {
                Debug.LogWarning("Null entry found on SpawnablePRefabContainer " + name);
                continue;
            }

            if (gameobject.type == spawnable_type)
            {
                // If two entries share a type, the first one in the array wins.
                return gameobject;
            }
        }

        return null;
    }
    #endregion

}
