/*
 * Picks one of several spawnable prefabs at random, weighted by each entry's chance, and
 * instantiates it.
 */
using UnityEngine;

public class RandomSpawnablePrefab : SpawnablePrefabBase
{
    [SerializeField]
    Prefab[] prefabs;

    [System.NonSerialized]
    bool isInitialized;

    [System.NonSerialized]
    float totalChance;

    #region Methods

    /// <summary>
    /// Runs once, lazily; later changes to the chances are not summed again.
    /// </summary>
    public void Initialize()
    {
        totalChance = 0;
        for (int i = 0; i < prefabs.Length; i++)
            totalChance += prefabs[i].chance;

        isInitialized = true;
    }

    public override TileBehaviour Instantiate()
    {
        SpawnablePrefabBase spawnablePrefab = GetSpawnablePrefab();
        return spawnablePrefab != null ? spawnablePrefab.Instantiate() : null;
    }

    public SpawnablePrefabBase GetSpawnablePrefab()
    {
        if(!isInitialized)
            Initialize();

        if (totalChance == 0)
            return prefabs[Random.Range(0, prefabs.Length)].prefab;

        float stepSum = 0;
        // Chances 1 and 3 give a total of 4; a roll of 2.5 passes the first sum of 1 and falls
        // below the second sum of 4, so the second prefab is picked.
        float value = Random.Range(0, totalChance);
        for (int i = 0; i < prefabs.Length; i++)
        {
            stepSum += prefabs[i].chance;
            if (value < stepSum)
                return prefabs[i].prefab;
        }

        return null;
    }
    #endregion

    #region Datastructures
    [System.Serializable]
    struct Prefab
    {
        public SpawnablePrefabBase prefab;
        public float chance;
    }
    #endregion

}
