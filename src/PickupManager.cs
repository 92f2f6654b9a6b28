/*
 * Holds per-type object pools of pickups and one shared popup. GetPickup chooses a pool by item
 * class or type and dequeues or instantiates a Pickup. The Pickup returns to that pool when its
 * onDispose fires. In Adventure mode a single popup is created, and only one pickup at a time may
 * hold it through AcquirePopup and ReleasePopup. Instance is set in Awake and the pools are filled
 * in Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PickupManager : MonoBehaviour
{
    public static PickupManager Instance { get; private set; }

    [Serializable]
    public class PickupPool
    {
        public Pickup prefab;
        public int initialCount;

        /// <summary>
        /// This is runtime-only and is created by Initialize, so Pop must not run before Start.
        /// </summary>
        [NonSerialized] private Queue<Pickup> pool;

        public void Initialize(Transform parent_transform)
        {
            pool = new Queue<Pickup>();
            for (int i = 0; i < initialCount; i++)
            {
                Pickup pickup = Instantiate(prefab);
                pickup.transform.parent = parent_transform;
                pickup.transform.position = new Vector3(0.0f, 0.0f, -100.0f);
                // The pickup is disposed before the first Pop, so no pool listener is attached yet
                // and it is queued once.
                pickup.Dispose();
                pool.Enqueue(pickup);
            }
        }

        public Pickup Pop(Transform parent_transform)
        {
            Pickup obj;

            // An empty queue grows the pool by instantiating. That object joins the queue on its
            // first dispose.
            if (0 < pool.Count)
            {
                obj = pool.Dequeue();
            }
            else
            {
                obj = Instantiate(prefab);
            }

            // The listener is removed again by PickupBase.Dispose after it fires, so each Pop
            // pairs with one Push.
            obj.onDispose.AddListener(Push);
            obj.transform.parent = parent_transform;
            return obj;
        }

        private void Push(TileBehaviour sender)
        {
            Pickup instance = sender as Pickup;
            if (instance != null)
            {
                // Pooled objects are parked at z = -100, away from the play area.
                instance.transform.position = new Vector3(0.0f, 0.0f, -100.0f);
                pool.Enqueue(instance);
            }
        }
    }

    public PickupPool defaultPool;
    public PickupPool bombPool;
    public PickupPool manaSmallPool;
    public PickupPool manaMediumPool;
    public PickupPool manaLargePool;
    public PickupPool goldCoinPool;
    public PickupPool goldPouchPool;
    public PickupPool goldIngotPool;

    public PickupPopup popupPrefab;

    private PickupPopup popup;
    private TileBehaviour popupAcquirer;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        defaultPool.Initialize(transform);
        bombPool.Initialize(transform);
        manaSmallPool.Initialize(transform);
        manaMediumPool.Initialize(transform);
        manaLargePool.Initialize(transform);
        goldCoinPool.Initialize(transform);
        goldPouchPool.Initialize(transform);
        goldIngotPool.Initialize(transform);

        // Only Adventure mode creates the popup. In other modes AcquirePopup returns null.
        if (GameManager.Instance.GameType == GameType.Adventure)
        {
            popup = Instantiate(popupPrefab);
            popup.transform.position = new Vector3(0.0f, 0.0f, -100.0f);
        }
    }

    public Pickup GetPickup(Item item)
    {
        // Bomb class is checked before the type, so any bomb uses bombPool. Unmatched items fall
        // through to defaultPool.
        switch (item.itemClass.Value)
        {
            case ItemClass.Bomb: return bombPool.Pop(transform);
        }

        switch (item.itemType.Value)
        {
            case ItemType.GOLD_COIN: return goldCoinPool.Pop(transform);
            case ItemType.GOLD_POUCH: return goldPouchPool.Pop(transform);
            case ItemType.GOLD_INGOT: return goldIngotPool.Pop(transform);
            case ItemType.MANA_SMALL: return manaSmallPool.Pop(transform);
            case ItemType.MANA_MEDIUM: return manaMediumPool.Pop(transform);
            case ItemType.MANA_LARGE: return manaLargePool.Pop(transform);
        }

        return defaultPool.Pop(transform);
    }

    public PickupPopup AcquirePopup(TileBehaviour acquirer)
    {
        if (popup == null)
        {
            return null;
        }

        // A new acquirer takes the popup from the current holder, releasing it first and logging a
        // warning.
        if (popupAcquirer != null)
        {
            Debug.LogWarning("Pickup " + acquirer + " is trying to acquire the PickupPopup which is currently acquired by Pickup " + popupAcquirer);
            popup.Release();
        }

        popupAcquirer = acquirer;
        return popup;
    }

    public void ReleasePopup(TileBehaviour acquirer)
    {
        // Calls from a pickup that no longer holds the popup are ignored.
        if (popupAcquirer == acquirer)
        {
            popup.Release();
            popup.transform.position = new Vector3(0.0f, 0.0f, -100.0f);
            popupAcquirer = null;
        }
    }
}
