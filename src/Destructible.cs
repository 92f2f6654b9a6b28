/*
 * Tiles that break when they take damage, and shake when a bomb goes off or a wolf jumps nearby.
 * Each instance adds itself to a shared static list in Awake and removes itself in OnDestroy, so
 * Count is the number of live destructibles. Dispose starts a coroutine that raises onDispose,
 * drops debris through a new SpawnSingle, stops listening to tile events, plays the destroy
 * animation and particles, and then destroys the GameObject. When that happens the tile is set
 * back to floor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Destructible : TileGridBehaviour
{
    #region Fields
    /// <summary>
    /// Shared by every instance and created by the first Awake; stays null until a destructible
    /// exists, which is why Count checks for null.
    /// </summary>
    [HideInInspector]
    public static List<Destructible> destructibleTable;

    /// <summary>
    /// One entry is picked at random when the object breaks; null entries drop no debris.
    /// </summary>
    public TileBehaviour[] debrisPrefabTable;

    bool isDisposed;
    SimpleAnimatorController animator;
    bool shakeActivated;
    #endregion

    #region Properties
    public static int Count
    {
        get { return destructibleTable == null ? 0 : destructibleTable.Count; }
    }

    public bool IsDisposed
    {
        get { return isDisposed; }
    }
    #endregion

    #region Methods
    protected override void Awake()
    {
        base.Awake();

        SpriteRenderer renderer = GetComponentInChildren<SpriteRenderer>();

        Vector3 localScale = renderer.transform.localScale;
        animator = GetComponent<SimpleAnimatorController>();

        shakeActivated = true;


        // Gives about half of the instances a mirrored sprite by flipping the renderer's x scale.
        if (Random.Range(0, 2) == 0)
            localScale.x *= -1;
        else
            localScale.x *= 1;
        renderer.transform.localScale = localScale;

        if (destructibleTable == null)
            destructibleTable = new List<Destructible>();
        destructibleTable.Add(this);
    }

    protected override void Start()
    {
        base.Start();

        // Subscribes only if the level manager has a tile event; PlayDestroySequence removes the
        // same handler.
        if (shakeActivated && LevelManager.Instance.TileEvent != null)
            LevelManager.Instance.TileEvent.AddListener(HandleTileEvent);

        if (animator != null)
        {
            animator.Play("Idle");
        }
    }

    /// <summary>
    /// Runs the base tile change but always reports false to the caller, whatever the base
    /// returned.
    /// </summary>
    public override bool ChangeTileType(TileType other_tile_type, bool dispose=true)
    {
        base.ChangeTileType(other_tile_type, dispose);

        return false;
    }

    /// <summary>
    /// A flame that reaches a BLOCKED tile damages the block on it (Explosive.SpawnFlame), which breaks as a
    /// DESTRUCTIBLE one does.
    /// </summary>
    public override bool GetDamage(TileBehaviour inflictor, int damage, IWeapon weapon = null)
    {
        // Every hit breaks the object, whatever the damage amount or weapon, and always reports
        // that damage was taken.
        Dispose();
        return true;
    }

    public override void Dispose()
    {
        // The flag makes Dispose run only once, so repeated hits start no second destroy sequence
        // and drop no second debris.
        if (!isDisposed)
        {
            isDisposed = true;
            StartCoroutine(PlayDestroySequence());
        }
    }

    protected override void OnDestroy()
    {
        destructibleTable.Remove(this);

        // Only a destroyed object frees its tile; an object destroyed without being disposed
        // leaves the tile type as it was.
        if (isDisposed)
        {
            SetTileTypeUnsafe(TileType.FLOOR);
        }
    }

    public void HandleTileEvent(TileEventType event_type, TileBehaviour sender)
    {
        // A bomb within 4 tiles picks a clip from its side and distance. For example, a bomb at
        // (5,5) and this object at (7,5) give distance 2, side "Right" and strength "1", so
        // "ShakeRight1" plays at speed 0.8.
        if (event_type == TileEventType.BOMB_DETONATION)
        {
            Vector2 a = new Vector2(sender.Tile.x, sender.Tile.y);
            Vector2 b = new Vector2(Tile.x, Tile.y);
            float distance = Vector2.Distance(a, b);
            
            if (distance <= 4 && animator != null)
            {
                string animationName = "Shake" + GetSide(a, b) + GetAnimationStrenght(distance);
                animator.Play(animationName);
                animator.Speed = 1 - distance / 10;
            }
        }
        else if (event_type == TileEventType.WOLF_JUMP)
        {
            Vector2 a = new Vector2(sender.Tile.x, sender.Tile.y);
            Vector2 b = new Vector2(Tile.x, Tile.y);
            float distance = Vector2.Distance(a, b);
            
            if (distance <= 1 && animator != null)
            {
                string animationName = "Shake" + GetSide(a, b) + "2";
                animator.Play(animationName);
                animator.Speed = 1 - distance / 10;
            }
        }
    }

    /// <summary>
    /// Nearer means a lower number: up to 2 gives "1", up to 3 gives "2", and anything further
    /// gives "3" (that is, distances above 3 and up to 4).
    /// </summary>
    string GetAnimationStrenght(float distance)
    {
        if (distance <= 2)
        {
            return "1";
        }

        if (distance <= 3)
        {
            return "2";
        }

        return "3";
    }

    string GetSide(Vector2 sender_tile, Vector2 tile)
    {
        // A sender to the right gives "Left", and one to the left gives "Right", so the name is
        // the opposite of the sender's side.
        if (sender_tile.x > tile.x)
        {
            return "Left";
        }
        else if (sender_tile.x < tile.x)
        {
            return "Right";
        }

        // When both are in the same column, the integer roll of 0 to 99 gives "Left" for 51 to 99
        // and "Right" otherwise.
        return (Random.Range(0, 100) > 50) ? "Left" : "Right";
    }

    #endregion

    #region Coroutines
    IEnumerator PlayDestroySequence()
    {
        // Listeners such as the spawner hear about the break at once, before the animation and the
        // final destroy.
        onDispose.Invoke(this);

        AddDebris(Tile);

        if (LevelManager.Instance.TileEvent != null)
            LevelManager.Instance.TileEvent.RemoveListener(HandleTileEvent);

        ParticleSystem[] particle_system = GetComponentsInChildren<ParticleSystem>();

        // Particles play only when there is an animator; without one, no clip is waited on and the
        // object is destroyed in the same call that started the coroutine.
        if (animator != null)
        {
            animator.Speed = 1;
            animator.Play("Destroy");

            if (particle_system.Length != 0)
            {
                for (int i = 0; i < particle_system.Length; i++)
                {
                    particle_system[i].Play();
                }
            }
        }

        if(animator != null)
        {
            if (animator.CurrentAnimationClip != null)
            {
                // Waits for the length of the clip that is playing now, which is "Destroy" if Play
                // switched to it.
                yield return new WaitForSeconds(animator.CurrentAnimationClip.length);

            }
        }

        GameObject.Destroy(gameObject);
    }

    void AddDebris(Point tile)
    {
        if (debrisPrefabTable != null && debrisPrefabTable.Length > 0)
        {
            TileBehaviour prefab;

            if ((prefab = debrisPrefabTable[Random.Range(0, debrisPrefabTable.Length)]) != null)
            {
                Room room = LevelManager.Instance.CurrentRoom;
                // The debris gets its own spawner and is registered as a detail spawner of the
                // current room, so the room tracks it like other spawned content.
                SpawnSingle spawner = new SpawnSingle(SpawnableType.DEBRIS, tile);

                spawner.Initialize(room, prefab);
                spawner.Spawn(room, null);

                room.AddDetailSpawner(spawner);
            }
        }
    }
    #endregion
}
