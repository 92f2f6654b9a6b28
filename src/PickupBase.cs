/*
 * The world object that holds an item, handling collection by trigger, destruction by flame,
 * pooled reuse and a thrown arc. SetItem prepares the object for reuse and gives it one second of
 * immunity to flames. Dispose notifies and clears the onDispose listeners, then disables the
 * collider, this component and the billboards. The creator is ignored by the trigger until it
 * leaves, and Pop moves the object along a sine arc with collisions disabled.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.Events;

public abstract class PickupBase : RoomBehaviour
{
    public bool isDestructible = true;

    public Item item;
    public int amount;
    public GameObject creator;
    public SpriteRenderer spriteRenderer;

    protected Animator animator;
    protected BoxCollider boxCollider;

    private CameraBillboard[] billboards;

    public ItemSpawnEffect SpawnEffect { get; private set; }

    private IEnumerator popRoutine;

    protected override void Awake()
    {
        base.Awake();

        // A subclass may assign spriteRenderer before this runs. Otherwise the first
        // SpriteRenderer in the children is used.
        if (spriteRenderer == null)
        {
            spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        }

        animator = GetComponent<Animator>();
        boxCollider = GetComponent<BoxCollider>();
        SpawnEffect = GetComponent<ItemSpawnEffect>();
        billboards = GetComponentsInChildren<CameraBillboard>();

        // The spawn effect starts disabled.
        if (SpawnEffect != null)
        {
            SpawnEffect.enabled = false;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // The creator, such as whoever dropped or spawned the item, can neither collect it nor
        // trigger flame handling until OnTriggerExit clears the creator.
        if (other.gameObject != creator)
        {
            if (other.tag == "Player")
            {
                OnPickup(other.gameObject.GetComponent<Player>());
            }
            else if (other.tag == "Flame" && isDestructible == true)
            {
                Dispose();
            }
        }
    }

    protected virtual void OnTriggerExit(Collider other)
    {
        // Once the creator leaves the trigger, the creator is cleared and can then collect the
        // item on re-entry.
        if (other.gameObject == creator)
        {
            creator = null;
        }
    }

    public override void Dispose()
    {
        // The listeners are invoked and then removed, so a listener added by a pool's Pop fires
        // once per use and returns the object exactly once.
        onDispose.Invoke(this);
        onDispose.RemoveAllListeners();

        ItIsDisposed = true;
        boxCollider.enabled = false;

        enabled = false;

        foreach (CameraBillboard billboard in billboards)
        {
            billboard.enabled = false;
        }
    }

    public virtual void SetItem(Item item, int amount, GameObject creator, bool collision_enabled = false)
    {
        this.item = item;
        this.amount = amount;
        this.creator = creator;

        if (spriteRenderer != null)
        {
            spriteRenderer.sprite = item.icon;
        }

        if (boxCollider != null)
        {
            // The collider stays off unless requested, and a later Pop re-enables it on landing.
            boxCollider.enabled = collision_enabled;
        }

        ItIsDisposed = false;

        // Objects that are already indestructible stay that way, because the timer acts only when
        // isDestructible is true.
        StartCoroutine(IndistructibilityTimer(1.0f));

        transform.name = "Pickup (" + item.itemType + ")";
        enabled = true;

        foreach (CameraBillboard billboard in billboards)
        {
            billboard.enabled = true;
        }
    }

    public abstract void OnPickup(Player player, bool spawn_feedback = true);

    public void Pop(Vector3 target, float duration, float height)
    {
        // Calls made while an arc is already running are ignored.
        if (popRoutine == null)
        {
            popRoutine = MoveOnSineTrajectoryRoutine(target, duration, height);
            StartCoroutine(popRoutine);
        }
    }

    public class ItemChangedEvent : UnityEvent<PickupBase> { }

    // Auxiliar Methods
    private IEnumerator IndistructibilityTimer(float duration)
    {
        // When a second call overlaps the first, it sees false and does nothing, so the first
        // timer still restores destructibility after one second.
        if (isDestructible == true)
        {
            isDestructible = false;
            yield return new WaitForSeconds(duration);
            isDestructible = true;
        }
    }

    private IEnumerator MoveOnSineTrajectoryRoutine(Vector3 target, float duration, float height)
    {
        Vector3 position = transform.position;
        float time = 0.0f;

        Vector3 force;
        // This is a constant horizontal velocity that covers the distance in the given duration.
        // For example, 4 units in 0.5 s moves at 8 units/s.
        force.x = (target.x - transform.position.x) / duration;
        force.y = 0.0f;
        force.z = (target.z - transform.position.z) / duration;

        // Collisions are off in flight so the item cannot be collected mid-air.
        boxCollider.enabled = false;

        while (time < duration)
        {
            position += force * Time.deltaTime;
            // The height is absolute, not relative to the start. With duration 0.5 and height 2, y
            // is 0 at the start, 2 at 0.25 s and back near 0 at the end.
            position.y = Mathf.Sin(Mathf.PI * (time / duration)) * height;
            transform.position = position;

            yield return null;

            // The loop stops if the pickup is disposed during the wait, for example by a flame.
            if (ItIsDisposed)
            {
                break;
            }

            time += Time.deltaTime;
        }

        // Frame steps can overshoot or undershoot, so the position snaps to the target exactly. A
        // disposed pickup stays where it stopped with its collider off.
        if (ItIsDisposed == false)
        {
            transform.position = target;
            boxCollider.enabled = true;
        }

        popRoutine = null;
    }
}
