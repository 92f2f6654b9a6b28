using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A pool of instances of one component prefab. Pop hands out an inactive instance, activated;
/// a pool that runs dry grows by one, up to its capacity when it may not grow further.
/// </summary>
public class ComponentPool<T> where T : Component
{
    private T prefab;
    private int capacity;
    private bool itCanGrow;
    private UnityAction<T> onCreate;
    private List<T> instanceTable;

    public ComponentPool(T prefab, int capacity, bool it_can_grow)
    {
        this.prefab = prefab;
        this.capacity = capacity;
        this.itCanGrow = it_can_grow;
        this.instanceTable = new List<T>(capacity);
    }

    public int Count { get { return instanceTable.Count; } }

    /// <summary>
    /// Creates count inactive instances; on_create runs on each new instance, now and later.
    /// </summary>
    public void Initialize(int count, UnityAction<T> on_create)
    {
        this.onCreate = on_create;

        for (int i = 0; i < count; i++)
        {
            Create();
        }
    }

    /// <summary>
    /// An inactive instance, activated. When every instance is in use, a new one is made if the
    /// pool may grow or is below capacity; otherwise the oldest instance is taken back.
    /// </summary>
    public T Pop()
    {
        instanceTable.RemoveAll(instance => instance == null);

        foreach (T instance in instanceTable)
        {
            if (!instance.gameObject.activeSelf)
            {
                instance.gameObject.SetActive(true);
                return instance;
            }
        }

        T popped;

        if (itCanGrow || instanceTable.Count < capacity || instanceTable.Count == 0)
        {
            popped = Create();
        }
        else
        {
            popped = instanceTable[0];
            instanceTable.RemoveAt(0);
            instanceTable.Add(popped);
            popped.gameObject.SetActive(false);
        }

        popped.gameObject.SetActive(true);
        return popped;
    }

    /// <summary>
    /// Destroys every instance of the pool.
    /// </summary>
    public void OnDestroy()
    {
        foreach (T instance in instanceTable)
        {
            if (instance != null)
            {
                Object.Destroy(instance.gameObject);
            }
        }

        instanceTable.Clear();
    }

    private T Create()
    {
        T instance = Object.Instantiate(prefab);
        instance.gameObject.SetActive(false);

        if (onCreate != null)
        {
            onCreate(instance);
        }

        instanceTable.Add(instance);
        return instance;
    }
}
