/*
 * A placed bomb picks one detonation component (fuse, timer or remote detonator) from its fuse
 * type and explodes when that component raises OnDetonate. It can also explode earlier when hit,
 * when it collides during a push, or when disposed. Start registers the bomb in a shared static
 * table and marks its grid tile as BOMB. Push starts a coroutine that slides the bomb tile by
 * tile, and EndPush decides by push type whether to resume the countdown, explode or stay paused.
 * Explode and OnDestroy both return the player's bomb slot, guarded so it is given back once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Utility.Audio;

public class Bomb : Explosive, IBomb, IWeapon
{
	/// <summary>
	/// How a push ends: Bomberman resumes the countdown on stop, ExplodeOnImpact detonates on stop,
	/// NoInterupt never pauses the countdown, and None pauses it and leaves it paused.
	/// </summary>
	public enum PushType
	{
		None,
		Bomberman,
		ExplodeOnImpact,
		NoInterupt
	}

	public int damagePerHit = 1;

	public Transform bombTransform;
	public SimpleAnimatorController fuseAnimatorController;
	public FuseType fuseType;
	public BombDetonationTechnique fuse;
	public BombDetonationTechnique timer;
	public BombDetonationTechnique detonator;

	/// <summary>
	/// Every started bomb, shared by all instances; MoveInDirection scans it for another bomb on
	/// the same tile.
	/// </summary>
	private static List<Bomb> bombTable;
	private BombDetonationTechnique bombDetonationTechnique;
	private CameraShake camShake;
	/// <summary>
	/// True only while a player-owned bomb still holds one of that player's bomb slots; it is
	/// cleared on release so that Explode and OnDestroy cannot both return the slot.
	/// </summary>
	private bool itHoldsBombSlot;
	private Player.ID playerId;
	private IEnumerator pushRoutine;
	private PushType pushType;

	public static List<Bomb> BombTable 
	{
		get 
		{
			if (bombTable == null)
			{
				bombTable = new List<Bomb>();
			}

			return bombTable;
		}
	}

	public FuseType Fuse { get { return fuseType; } }

	public Transform BombTransform { get { return bombTransform; } }

	public int TimerTicks { get; set; }

	public bool isMoving { get; private set; }

	public TileBehaviour Pusher { get; private set; }

	protected override void Start ()
	{
		Player player = Owner as Player;

		if (player != null)
		{
			itHoldsBombSlot = true;
			playerId = player.Id;
		}

		base.Start ();

		// Push and Explode remove this override and EndPush restores it.
		OverrideTileType(TileType.BOMB);

		camShake = LevelManager.Instance.CameraShake;

		if (player != null)
		{
			// This runs before the switch below, so the player's fuse upgrades decide which
			// technique is chosen; with both upgrades even a DETONATOR or TIMER bomb becomes
			// DEFAULT and uses the fuse.
			AdjustFuse(player.Data);
		}

		switch(Fuse)
		{
		case FuseType.DETONATOR:
			AudioManager.Instance.Play(AudioTrigger.BOMB_TICTOC);
			bombDetonationTechnique = detonator;
			
			break;

		case FuseType.TIMER:
			bombDetonationTechnique = timer;
			
			break;

		default:
			if(fuseType == FuseType.LONG)
			{
				AudioManager.Instance.Play(AudioTrigger.BOMB_FUSE_LONG);
			}
			else
			{
				AudioManager.Instance.Play(AudioTrigger.BOMB_FUSE_REGULAR);
			}

			bombDetonationTechnique = fuse;
			
			break;
		}

		bombDetonationTechnique.Initialize(this);
		bombDetonationTechnique.OnDetonate.AddListener(Explode);

		if (bombTable == null)
		{
			bombTable = new List<Bomb>();
		}

		bombTable.Add(this);

		if (Owner is Player)
		{
			LevelManager.Instance.OnPlayerEvent(PlayerEventType.DROP_BOMB, Owner as Player);
		}
	}

	/// <summary>
	/// Adjusts the fuse type.
	/// </summary>
	/// <remarks>Not a fan of this algorithm, but works for now.</remarks>
	/// <param name="data">Data.</param>
	private void AdjustFuse(PlayerData data)
	{
		// Normal fuse type.
		if (data.Bomb.shorterFuse && data.Bomb.longerFuse)
		{
			fuseType = FuseType.DEFAULT;
		}
		// Shorter fuse.
		else if (data.Bomb.shorterFuse)
		{
			// Example: with only shorterFuse, DEFAULT becomes SHORT and LONG becomes DEFAULT,
			// while SHORT, TIMER and DETONATOR stay as they are.
			if (Fuse == FuseType.DEFAULT)
			{
				fuseType = FuseType.SHORT;
			}
			// Back to normal.
			else if (Fuse == FuseType.LONG)
			{
				fuseType = FuseType.DEFAULT;
			}
		}
		// Longer fuse.
		else if (data.Bomb.longerFuse)
		{
			if (Fuse == FuseType.DEFAULT)
			{
				fuseType = FuseType.LONG;
			}
			// back to normal
			else if (Fuse == FuseType.SHORT)
			{
				fuseType = FuseType.DEFAULT;
			}
		}
		// No special bomb fuses
		else
		{
			fuseType = Fuse;
		}
	}

	public void Interrupt()
	{
		// This switches on the same fuse type Start used, so it reaches the technique Start
		// stored.
		switch (Fuse)
		{
		case FuseType.DETONATOR:
			detonator.Interrupt();

			break;

		case FuseType.TIMER:
			timer.Interrupt();

			break;

		default:
			fuse.Interrupt();

			break;
		}
	}

	public void Explode()
	{
		// The guard keeps a second trigger (hit, cascade, push impact or dispose) from running the
		// explosion twice.
		if (HasDetonated)
			return;

		if (bombDetonationTechnique != null)
		{
			bombDetonationTechnique.Dispose();
		}

		isMoving = false;

		if (pushRoutine != null)
		{
			StopCoroutine(pushRoutine);
		}

		camShake.Shake(0.25f);

		foreach (var renderer in GetComponentsInChildren<SpriteRenderer>())
		{
			renderer.enabled = false;
		}

		RemoveOverrideTileType();
		Detonate(Power, 0.01f, false);
		ReleaseBombSlot();
	}

	public override void Dispose ()
	{
		if (!HasDetonated)
		{
			// An undetonated bomb explodes instead of vanishing; once detonated, the base disposal
			// runs only when IsExploding is false.
			Explode();
		}
		else if (!IsExploding)
		{
			base.Dispose ();
		}
	}

	public void Push(TileBehaviour pusher, Point direction, PushType push_type)
	{
		if (!HasDetonated && !isMoving)
		{
			AudioManager.Instance.Play(AudioTrigger.BOMB_KICK);

			Pusher = pusher;
			pushType = push_type;
			isMoving = true;
			RemoveOverrideTileType();

			// NoInterupt pushes keep the countdown running, so the bomb may go off mid-slide.
			if (pushType != PushType.NoInterupt)
			{
				bombDetonationTechnique.Interrupt();
			}

			pushRoutine = MoveInDirection(direction);
			StartCoroutine(pushRoutine);
		}
	}

	protected override void OnDestroy()
	{
		BombTable.Remove(this);

		if (bombDetonationTechnique != null)
		{
			bombDetonationTechnique.OnDetonate.RemoveListener(Explode);
		}

		// After a detonation, Explode has already disposed the technique, so it is disposed here
		// only for bombs destroyed without exploding.
		if (!HasDetonated && bombDetonationTechnique != null)
		{
			bombDetonationTechnique.Dispose();
		}

		ReleaseBombSlot();

		base.OnDestroy();
	}

	private void OnBulletHit(int damage)
	{
		// Any hit explodes the bomb; the damage amount is not used.
		if (!HasDetonated)
		{
			Explode();
		}
	}

	private void OnCloseRangeHit(int damage)
	{
		if (!HasDetonated)
		{
			Explode();
		}
	}

	private bool isPlayerTile(Point tile)
	{
		foreach (Player player in LevelManager.Instance.Players)
		{
			if (player.Tile == tile)
				return true;
		}

		return false;
	}

	/// <summary>
	/// Each loop pass checks the current tile for stop conditions, then moves to Tile + direction
	/// if that tile's type allows it. Example: Tile (3,4) and direction (1,0) give target (4,4);
	/// time grows by ten times the frame delta, so each step lasts about 0.1 seconds.
	/// </summary>
	private IEnumerator MoveInDirection(Point direction)
	{
		isMoving = true;

		while(isMoving)
		{
			Point target = Tile + direction;
			Enemy enemy = Enemy.FindEnemy(Tile);

			if (HasDetonated)
			{
				isMoving = false;
				pushRoutine = null;
				break;
			}
			else if (isPlayerTile(Tile))
			{
				EndPush();
			}
			else if (enemy != null && enemy is FirePatch)
			{
				EndPush();
			}
			else	// Bomb-Cascade
			{
				// If another bomb is on the same tile, both bombs stop, this one explodes, and the
				// other takes damage from it.
				foreach (var bomb in bombTable)
				{
					if (bomb == this)
						continue;

					if (bomb.Tile == Tile)
					{
						EndPush();

						Explode();
						bomb.EndPush();
						bomb.GetDamage(this);
					}
				}

				// These target types stop the slide on the current tile; any other type lets the
				// bomb advance.
				switch (TileGrid.GetTileType(target.x, target.y))
				{
				case TileType.NONE:
				case TileType.WALL:
				case TileType.PATH:
				case TileType.INDESTRUCTIBLE:
				case TileType.DESTRUCTIBLE:
				case TileType.BLOCKED:
				case TileType.BUILDING:
					EndPush();
					
					break;

				default:
					// EndPush may have run in the cascade above, so the move goes ahead only while
					// the bomb is still moving.
					if (isMoving)
					{
						Vector3 from = new Vector3(Tile.x, 0, Tile.y);
						Vector3 to = new Vector3(target.x, 0, target.y);
						float time = 0f;

						while(time < 1f)
						{
							yield return null;
							
							time += Time.deltaTime * 10;
							transform.position = Vector3.Lerp(from, to, time);
						}

						transform.position = to;
						// Tile updates only after the move, so the next pass checks the tile the
						// bomb now sits on.
						Tile = new Point(transform.position);
					}

					break;
				}
			}
		}
	}

	private void EndPush()
	{
		isMoving = false;
		pushRoutine = null;
		transform.position = (Vector3)Tile;

		OverrideTileType(TileType.BOMB);

		switch (pushType)
		{
		case PushType.Bomberman:
			bombDetonationTechnique.Resume();

			break;

		case PushType.ExplodeOnImpact:
			Explode();

			break;

		// A None push interrupted the technique in Push and nothing resumes it here, so its
		// countdown stays paused.
		case PushType.None:
		case PushType.NoInterupt:
		default:

			break;
		}
	}

	private void ReleaseBombSlot()
	{
		if (itHoldsBombSlot)
		{
			AdventureData.Instance.GetPlayerData(playerId).IncreaseValue(PropertyType.BOMB_AVAILABLE, 1);
			itHoldsBombSlot = false;
		}
	}
}
