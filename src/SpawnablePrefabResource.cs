/*
 * Instantiates a tile object from a streaming resource and tracks the live instances, so the
 * resource can be unloaded when the last one is destroyed.
 */
using Utility.Memory;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpawnablePrefabResource : SpawnablePrefabBase
{
    #region Fields
    [SerializeField]
    [StreamingResource(typeof(TileBehaviour))]
    SpawnableResource resource;

    [NonSerialized]
    List<TileBehaviour> instanceTable;

    #endregion

    #region Properties
    public SpawnableResource Resource
    {
        get { return resource; }
    }
    #endregion

    #region Methods
    public override TileBehaviour Instantiate()
    {
        TileBehaviour instance = resource.Instantiate();

        // The destroy listener is what keeps the instance count accurate.
        instance.onDestroy.AddListener(OnInstanceDestroyed);

        if (instanceTable == null)
            instanceTable = new List<TileBehaviour>();

        instanceTable.Add(instance);

        return instance;
    }

    void OnInstanceDestroyed(TileBehaviour instance)
    {
        // Clears every destroy listener on the instance, not only this one.
        instance.onDestroy.RemoveAllListeners();

        instanceTable.Remove(instance);
        if (instanceTable.Count == 0)
        {
            // Unloads only when the count reaches zero, so objects that are still alive keep the
            // resource loaded.
            resource.Unload(true);
        }
    }
    #endregion
}
