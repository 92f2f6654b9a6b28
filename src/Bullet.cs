/*
 * Moves a single-tile bullet along one grid axis and resolves what it meets: room blocks are read
 * each frame in Update, and tile objects are reached through trigger events. Init must run before
 * anything else. It sets the owner, scales damage and speed from PlayerData, creates the Chain
 * this bullet owns, and adds the bullet to the static BulletTable, which OnDestroy later clears.
 * Every hit path ends in DestroyRoutine, where a chain-owning bullet marks itself disposed and
 * waits for Chain.TryDestroy before its object is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Bullet : RoomBehaviour, IWeapon
{
	//
	// ATTRIBUTES
	//
	/// <summary>
	/// List that contains all the active bullets in the curren scene.
	/// </summary>
	private static List<Bullet> bulletTable;
	/// <summary>
	/// Hidden instead of animated when DestroyRoutine is started with false.
	/// </summary>
	public SpriteRenderer spriteRenderer;

	public float speed;
	public int damage;

	public bool destroysSoftBlocks;
	public bool survivesSoftBlocks;
	/// <summary>
	/// When false, indestructible tiles are crossed as if they were open floor.
	/// </summary>
	public bool stopsOnIndestructibles = true;

	[HideInInspector]
	public Vector3 initialPosition;


	/// <summary>
	/// Units per second, fixed once by SetMotion; Update scales it by Time.deltaTime each frame.
	/// </summary>
	private Vector3 velocity;

	private Room room;

	private SimpleAnimatorController animator;


	//
	// PROPERTIES
	//
	/// <summary>
	/// Gets a list that contains all the active bullets in the curren scene.
	/// </summary>
	/// <value>The bullet table.</value>
	public static List<Bullet> BulletTable
	{
		// Created on first access, so the Add in Init and the Remove in OnDestroy never meet a
		// null list.
		get	
		{
			if (bulletTable == null)
			{
				bulletTable = new List<Bullet>();
			}

			return bulletTable;
		}
	}
	public int Damage
	{
		get { return damage; }
	}
	public Point Direction
	{
		get;
		set;
	}
	public TileBehaviour Owner
	{
		get;
		set;
	}
	public WeaponType WeaponType
	{
		get;
		private set;
	}
	public Chain Chain
	{
		get;
		set;
	}



	//
	// METHODS
	//
	/// <summary>
	/// Initialize all the Bullet parameters to be able to function
	/// in the scene.
	/// </summary>
	/// <param name="direction">Direction.</param>
	public void Init(WeaponType weapon_type, TileBehaviour owner, Vector3 position,
	                 Point direction, PlayerData player_data)
	{
		WeaponType = weapon_type;
		Owner = owner;

		// SetDamage and SetMotion both branch on the owner's type, so Owner has to be assigned
		// before either runs.
		SetDamage(player_data);

		Chain = new Chain(this);

		transform.position = position;

		room = LevelManager.Instance.CurrentRoom;

		animator = GetComponent<SimpleAnimatorController>();

		Direction = direction;
		SetSprite(direction);
		SetMotion((Vector3)direction, player_data);

		// Only battle games subscribe; OnDestroy unsubscribes in every mode.
		if (GameManager.Instance.GameType == GameType.Battle)
		{
			GameManager.Instance.GameEvent.AddListener(OnGameEvent);
		}
		
		BulletTable.Add(this);
	}

	public override void Initialize(Room room, Point tile)
	{
		Room = room;
		Tile = tile;
	}

	private void SetDamage(PlayerData player_data)
	{
		if (Owner is Enemy)
		{
			// Adds to the inspector value, truncating the fraction: base 1 with a bonus of 2.7
			// gives 3. Owners that are neither Enemy nor Player keep the base damage.
			damage += (int)player_data.Bullets.EnemyBulletDamage;
		}
		else if (Owner is Player)
		{
			damage += (int)player_data.Bullets.PlayerBulletDamage;
		}
	}

	private void SetSprite(Point direction)
	{
		// x is tested before y, so the first nonzero axis picks the clip; a (0,0) direction plays
		// nothing.
		if (direction.x == -1)
		{
			animator.Play("BulletLeft");
		}
		else if (direction.x == 1)
		{
			animator.Play("BulletRight");
		}
		else if (direction.y == 1)
		{
			animator.Play("BulletUp");
		}
		else if (direction.y == -1)
		{
			animator.Play("BulletDown");
		}
	}

	/// <summary>
	/// Called once per frame
	/// </summary>
	private void Update()
	{
		if (ItIsDisposed)
		{
			return;
		}

		// Compute the current frame velocity.
		var velocity_t = velocity * Time.deltaTime;
		var tile_position = new Point(transform.position);
		// Reads the tile under the current position before moving, so a bullet that has entered a
		// blocking tile is stopped on the next frame.
		switch (room.GetTileType(tile_position))
		{
		case TileType.INDESTRUCTIBLE:
			if (stopsOnIndestructibles)
			{
				StartCoroutine(DestroyRoutine(true));
			}
			else
			{
				// Falls through to the default case, so the bullet moves on.
				goto default;
			}
			break;
		case TileType.NONE:
		case TileType.WALL:
		case TileType.SHOP:
		case TileType.BUILDING:
		case TileType.DOOR_CLOSED:
			StartCoroutine(DestroyRoutine(true));
			break;
		case TileType.DESTRUCTIBLE:
			if (destroysSoftBlocks)
			{
				// Clears the block at the bullet's Tile; destroysSoftBlocks and survivesSoftBlocks
				// are independent of each other.
				room.SetTileType(Tile.x, Tile.y, TileType.NONE);
			}

			if (!survivesSoftBlocks)
			{
				StartCoroutine(DestroyRoutine(true));
			}
			break;
		default:
			transform.position += velocity_t;
			break;
		}
	}

	/// <summary>
	/// Sets up the direction.
	/// </summary>
	/// <param name="direction">Current direction/heading of the bullet.</param>
	private void SetMotion(Vector3 direction, PlayerData data)
	{
		if (Owner is Enemy)
		{
			if (data.Bullets.EnemyBulletSpeed == BulletSpeed.SLOW)
			{
				// With a base of 6, SLOW gives 3 and FAST gives 12; any other setting leaves the
				// speed unchanged.
				speed = speed / 2;
			}
			else if (data.Bullets.EnemyBulletSpeed == BulletSpeed.FAST)
			{
				speed = speed * 2;
			}
		}
		else if (Owner is Player)
		{
			if (data.Bullets.PlayerBulletSpeed == BulletSpeed.SLOW)
			{
				speed = speed / 2;
			}
			else if (data.Bullets.PlayerBulletSpeed == BulletSpeed.FAST)
			{
				speed = speed * 2;
			}
		}

		velocity = direction * speed;
	}

	///<summary>
	/// Applies the effect of this bullet on the tile it has hit.
	///</summary>
	/// <param name="other_tile">Tile hit by this bullet.</param>
	private void BulletEffect(TileBehaviour other_tile)
	{
		// Turned off first so no further trigger callbacks fire. If neither branch below is taken,
		// the bullet keeps flying but can no longer hit anything.
		GetComponent<Collider>().enabled = false;

		// Passes the side of the tile that faces the incoming bullet.
		if (other_tile.CanBlockAttack(GetOppositeDirection(Direction), Owner))
		{
			StartCoroutine(DestroyRoutine(true));
		}
		else if (other_tile.GetDamage(this))
		{
			// A hit that deals damage ends the bullet without the destroy animation.
			StartCoroutine(DestroyRoutine(false));
		}
	}

	public Point GetOppositeDirection(Point current_direction)
	{
		// Flips only the first nonzero axis: (1,0) gives (-1,0) and (0,-1) gives (0,1); (0,0)
		// comes back unchanged.
		if (current_direction.x != 0)
		{
			current_direction.x *= -1;
		}
		else if (current_direction.y != 0)
		{
			current_direction.y *= -1;
		}

		return current_direction;
	}	

	/// <summary>
	/// Raises the trigger stay event.
	/// </summary>
	/// <param name="collider">Collider.</param>
	private void OnTriggerStay(Collider collider)
	{
		// OnTriggerStay repeats the checks of OnTriggerEnter on every physics step while the
		// colliders overlap. A tile rejected on entry because its Tile differed is therefore still
		// hit once the two Tile values match.
		if (ItIsDisposed || collider.gameObject == null ||
		    collider.gameObject == Owner.gameObject ||
		    collider.tag == "Bullet")
		{
			return;
		}

		TileBehaviour tile = collider.gameObject.GetComponent<TileBehaviour>();
		if (tile == null)
		{
			return;
		}
		else if (tile.Tile != Tile)
		{
			return;
		}

		BulletEffect(tile);
	}


	/// <summary>
	/// OnTriggerEnter is called when the Collider other enters the trigger.
	/// </summary>
	/// <param name="collider">Collider.</param>
	private void OnTriggerEnter(Collider collider)
	{
		if (ItIsDisposed || collider.gameObject == null ||
		    collider.gameObject == Owner.gameObject ||
		    collider.tag == "Bullet")
		{
			return;
		}

		TileBehaviour tile = collider.gameObject.GetComponent<TileBehaviour>();
		if (tile == null)
		{
			return;
		}
		else if (tile.Tile != Tile)
		{
			return;
		}

		BulletEffect(tile);
	}

	public IEnumerator DestroyRoutine(bool trigger_animation)
	{
		if (trigger_animation)
		{
			SetDestroyAnimation();
		}
		else
		{
			spriteRenderer.enabled = false;
		}

		// Only the bullet that owns the chain waits. Setting ItIsDisposed first makes Update and
		// both trigger handlers ignore it while it polls TryDestroy once per frame.
		if (Chain.Owner.Equals(this))
		{
			ItIsDisposed = true;
			while(!Chain.TryDestroy())
			{
				yield return null;
			}
		}

		// Waits for the clip that is playing now: the destroy clip if one was started, otherwise
		// the flight clip.
		yield return new WaitForSeconds(animator.CurrentAnimationClip.length);
		Destroy(gameObject);
	}

	private void SetDestroyAnimation()
	{
		if (Direction.x == -1)
		{
			animator.Play("BulletDestroyLeft");
		}
		else if (Direction.x == 1)
		{
			animator.Play("BulletDestroyRight");
		}
		else if (Direction.y == 1)
		{
			animator.Play("BulletDestroyUp");
		}
		else if (Direction.y == -1)
		{
			animator.Play("BulletDestroyDown");
		}
	}

	private void OnGameEvent(GameEventType evt, GameEventMessage msg)
	{
		if (evt == GameEventType.BATTLE_ROUND_FINISHED)
		{
			// Unsubscribes before Destroy; OnDestroy removes the listener again.
			GameManager.Instance.GameEvent.RemoveListener(OnGameEvent);
			Destroy(gameObject);
		}
	}

	protected override void OnDestroy()
	{
		// Keeps BulletTable limited to bullets that are still alive.
		BulletTable.Remove(this);
		GameManager.Instance.GameEvent.RemoveListener(OnGameEvent);

		base.OnDestroy();
	}
}
