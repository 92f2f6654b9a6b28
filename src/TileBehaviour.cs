using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;


/// <summary>
/// Base for everything that lives on a room tile: position, dispose and destroy events, and the
/// boss-room layer swap.
/// </summary>
public abstract class TileBehaviour : MonoBehaviour
{
    public class TileBehaviourEvent : UnityEvent<TileBehaviour>
	{
    }
	public bool ItIsDisposed { get; protected set; }
	public bool ItIsDestroyed { get; private set; }

	public Room Room { get; protected set; }

	public TileBehaviourEvent onDispose;
	public TileBehaviourEvent onDestroy;
	public Vector3 worldPositionOffset;
	public Point Tile { get; protected set; }

	// editor only
	public float editorIconScale = 1.0f;
	public Sprite editorIcon;

    //Animation and sounds related variables
    private bool itIsLayerSwapping;
    private bool itIsDisposed;
    
    public abstract TileType GetTileType();

	protected virtual void Awake ()
	{
		// Events are created in Awake so that listeners added in Initialize or Start find them
		// non-null.
		onDispose = new TileBehaviourEvent ();
		onDestroy = new TileBehaviourEvent ();

		ItIsDisposed = false;
		ItIsDestroyed = false;
	}

	protected virtual void Start ()
	{
        Room room = LevelManager.Instance.CurrentRoom;
        //With the introduction of the boss room, the layer of the grid has to change to Climb layer, since all 
        //transition tiles are in that layer
        itIsLayerSwapping = room != null && room.ItIsBossRoom && gameObject.layer==(int)Layers.Layer.Default;
        // Decided once at Start: only objects on the Default layer in a boss room ever swap
        // layers.
        if (itIsLayerSwapping)
        {
            LevelManager.Instance.TileEvent.AddListener(OnTileEvent);
            GameManager.Instance.GameEvent.AddListener(OnGameEventInternal);
        }
	}

	protected virtual void OnDestroy ()
	{
        if(itIsLayerSwapping)
        {
            LevelManager.Instance.TileEvent.RemoveListener(OnTileEvent);
            GameManager.Instance.GameEvent.RemoveListener(OnGameEventInternal);
        }
            
        
    
		// Dispose listeners are dropped without being raised. Destroy listeners get this object
		// once and are then cleared. ItIsDestroyed is set last, so listeners still read false.
		onDispose.RemoveAllListeners ();
		onDestroy.Invoke (this);
		onDestroy.RemoveAllListeners ();

		ItIsDestroyed = true;
	}

	public virtual void Initialize (Room room, Point tile)
	{
		Room = room;
		Tile = tile;
		// Tile x maps to local x and tile y to local z, plus the offset. Tile (3, 4) with offset
		// (0, 0.5, 0) gives (3, 0.5, 4).
		Vector3 pos = worldPositionOffset;
		pos.x += tile.x;
		pos.z += tile.y;
		transform.localPosition = pos;
	}

	public virtual void Dispose ()
	{
		// Listeners run before ItIsDisposed is set. Unity defers Destroy, so OnDestroy follows
		// later in the frame.
		onDispose.Invoke (this);

		ItIsDisposed = true;

		Destroy (gameObject);
	}

	public virtual bool GetDamage (IWeapon weapon)
	{
		// Always reports true, whatever the three-argument overload returns.
		GetDamage (weapon.Owner, weapon.Damage, weapon);
		return true;
	}

	public virtual bool GetDamage (TileBehaviour inflictor, int damage, IWeapon weapon = null)
	{
		return false;
	}
    protected virtual void OnTileEvent(TileEventType event_type, TileBehaviour tile_behaviour)
    {
        //This is not a final solution, buildings made up out of more than 2 tiles will create problems
        switch (event_type)
        {
            case TileEventType.SPAWN:
                // The layer is Climb when this tile lies at a lower y than the spawned one. Equal
                // or higher y returns it to Default.
                if (Tile.y < tile_behaviour.Tile.y)
                {
                    SetLayer(gameObject, (int)Layers.Layer.Climb);
                }
                else
                {
                    SetLayer(gameObject, (int)Layers.Layer.Default);
                }
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// This method removes the climb layering of the boss room tiles when the boss is defeated.
    /// </summary>
    /// <param name="evt"></param>
    /// <param name="msg"></param>
    private void OnGameEventInternal(GameEventType evt, GameEventMessage msg)
    {
        // Once the boss falls, the object stays on Default and both subscriptions end, so no later
        // spawn can swap it again.
        if (evt == GameEventType.BOSS_DEFEATED)
        {
            SetLayer(gameObject, (int)Layers.Layer.Default);
            GameManager.Instance.GameEvent.RemoveListener(OnGameEventInternal);
            LevelManager.Instance.TileEvent.RemoveListener(OnTileEvent);
        }
    }
    /// <summary>
    /// Recursive method to change the layer to an object and their child.
    /// </summary>
    private void SetLayer(GameObject go, int layer)
    {
        // Recursion stops at any object already on the target layer, so its children are left as
        // they are.
        if (go.layer != layer)
        {
            go.layer = layer;
            for (int i = 0; i < go.transform.childCount; i++)
            {
                SetLayer(go.transform.GetChild(i).gameObject, layer);
            }
        }
    }

    public virtual bool CanBlockAttack(Point direction, TileBehaviour owner)
    {
        return false;
    }
}
