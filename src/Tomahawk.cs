using UnityEngine;
using Utility.Audio;

/// <summary>
/// The axe a TomahawkNative throws. It flies from the native along direction until it reaches
/// TargetTile or a tile it cannot pass, then flies back to its owner, hurting the player whose
/// tile it crosses once a way. Caught by the owner, it frees the owner to throw again.
/// </summary>
public class Tomahawk : MonoBehaviour, IWeapon
{
	public float speed;	//Flight speed, in tiles a second

	public int damage;	//Damage to the player it hits

	[HideInInspector]
	public Vector3 initialPosition;	//Where the throw starts

	[HideInInspector]
	public Point tile;	//The tile the axe flies over

	[HideInInspector]
	public Point direction;	//Direction of the throw

	[HideInInspector]
	public bool hasLeftTile;	//True once the axe has left its owner's tile

	private bool itIsReturning;
	private bool itHasHitPlayer;
	private bool itIsStarted;

	/// <summary>
	/// The tile the axe is thrown at.
	/// </summary>
	public Point TargetTile
	{
		get;
		set;
	}

	public TileBehaviour Owner
	{
		get;
		set;
	}

	public Point Tile
	{
		get { return this.tile; }
	}

	public int Damage
	{
		get { return this.damage; }
	}

	public WeaponType WeaponType
	{
		get { return WeaponType.Tomahawk; }
	}

	public Chain Chain
	{
		get;
		set;
	}

	public bool ItIsDestroyed
	{
		get;
		private set;
	}

	private void Start()
	{
		this.transform.position = this.initialPosition;
		if (this.tile == null)
		{
			this.tile = new Point(this.initialPosition);
		}
		this.itIsStarted = true;
		AudioManager.Instance.Play(AudioTrigger.TOMAHAWK_USE, this.transform.position);
	}

	private void Update()
	{
		if (!this.itIsStarted || this.ItIsDestroyed)
		{
			return;
		}

		// Without its owner the axe just drops.
		if (this.Owner == null || this.Owner.ItIsDisposed)
		{
			Drop();
			return;
		}

		float step = this.speed * Time.deltaTime;
		Vector3 position = this.transform.position;

		if (!this.itIsReturning)
		{
			Point next_tile = this.tile + this.direction;
			Vector3 target_position = new Vector3(next_tile.x, position.y, next_tile.y);

			if (this.tile == this.TargetTile || !CanFlyOver(next_tile))
			{
				Turn();
			}
			else
			{
				this.transform.position = Vector3.MoveTowards(position, target_position, step);
			}
		}
		else
		{
			Vector3 owner_position = this.Owner.transform.position;
			owner_position.y = position.y;
			this.transform.position = Vector3.MoveTowards(position, owner_position, step);
		}

		this.tile = new Point(this.transform.position);
		if (this.tile != this.Owner.Tile)
		{
			this.hasLeftTile = true;
		}

		HitPlayer();

		if (this.itIsReturning && this.hasLeftTile && this.tile == this.Owner.Tile)
		{
			Catch();
		}
	}

	private bool CanFlyOver(Point target)
	{
		Room room = this.Owner.Room;
		if (room == null || target.x < 0 || target.y < 0 || room.Width <= target.x || room.Height <= target.y)
		{
			return false;
		}

		switch (room.GetTileType(target.x, target.y, true))
		{
		case TileType.NONE:
		case TileType.WALL:
		case TileType.BORDER:
		case TileType.INDESTRUCTIBLE:
		case TileType.DESTRUCTIBLE:
		case TileType.SHOP:
		case TileType.BUILDING:
		case TileType.DOOR_CLOSED:
			return false;
		default:
			return true;
		}
	}

	private void Turn()
	{
		this.itIsReturning = true;
		this.itHasHitPlayer = false;
	}

	private void HitPlayer()
	{
		Enemy owner = this.Owner as Enemy;
		Player player = owner != null ? owner.Player : null;
		if (this.itHasHitPlayer || player == null || player.Tile != this.tile)
		{
			return;
		}

		// One hit a way: the player is hit again on the way back only.
		this.itHasHitPlayer = true;
		player.GetDamage(this);
	}

	private void Catch()
	{
		TomahawkNative native = this.Owner as TomahawkNative;
		if (native != null)
		{
			native.HasLaunchedTomahawk = false;
		}
		Drop();
	}

	private void Drop()
	{
		this.ItIsDestroyed = true;
		Destroy(this.gameObject);
	}
}
