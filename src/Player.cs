using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utility.Audio;

/// <summary>
/// The player on the room grid. Each frame it reads its actions: the direction moves it tile by
/// tile where the grid lets it, and the buttons place bombs and use the special, ability and
/// consumable items of its data. It takes damage, dies and respawns, and raises its player events
/// through LevelManager and its game events through GameManager.
/// </summary>
public class Player : RoomBehaviour, IWeapon
{
	/// <summary>
	/// Player ids. Any is 0 and stands for the shared default action set; P1 to P4 are 1 to 4, so
	/// (int)id - 1 indexes per-player tables.
	/// </summary>
	public enum ID
	{
		Any = 0,
		P1 = 1,
		P2 = 2,
		P3 = 3,
		P4 = 4,
		CPU1 = 5,
		CPU2 = 6,
		CPU3 = 7,
		CPU4 = 8
	}

	/// <summary>
	/// The player actions that can be disabled, one flag each.
	/// </summary>
	[System.Flags]
	public enum InputFlags
	{
		None = 0,
		Movement = 0x01,
		Bomb = 0x02,
		Special = 0x04,
		Ability = 0x08,
		Consumable = 0x10,
		All = Movement | Bomb | Special | Ability | Consumable
	}

	/// <summary>
	/// The animator of the character sprite.
	/// </summary>
	public SimpleAnimatorController animator;

	/// <summary>
	/// The renderer of the character sprite; the camera follows its bounds and Blink colours it.
	/// </summary>
	public SpriteRenderer characterRenderer;

	/// <summary>
	/// Where thrown and fired things leave the player.
	/// </summary>
	public Transform playerMuzzle;

	/// <summary>
	/// The sprite transform that is flipped for sideways animations.
	/// </summary>
	public Transform sprite;

	/// <summary>
	/// Seconds of invulnerability after a hit.
	/// </summary>
	public float invulnerabilityDuration = 1.2f;

	/// <summary>
	/// Set by abilities (jump, roll) while the player cannot be hit.
	/// </summary>
	[HideInInspector]
	public bool isInvulnerable;

	/// <summary>
	/// The tile the player spawned on and respawns on.
	/// </summary>
	[HideInInspector]
	public Point spawnTile;

	/// <summary>
	/// The number shown for this player, 1 to 4 (a CPU shows the number of its slot).
	/// </summary>
	[HideInInspector]
	public int controllerId;

	private InputFlags disabledInputFlags = InputFlags.None;
	private Point facingDirection = Point.DIRECTION_DOWN;
	private Point movementOrigin;
	private Point movementTarget;
	private Point reachedTile;
	private bool itIsRecovering;
	private Chain chain;

	public ID Id { get; private set; }

	public PlayerData Data { get; private set; }

	public IPlayerActions PlayerActions { get; private set; }

	public bool IsAlive { get; private set; }

	/// <summary>
	/// True while the player stands in a shop.
	/// </summary>
	public bool IsInShop
	{
		get { return Room != null && Tile != null && GetTileType() == TileType.SHOP; }
	}

	/// <summary>
	/// True for the frames after the player's tile changed, until the tile is checked again.
	/// </summary>
	public bool UpdateTile
	{
		get { return ItHasUpdatedTile; }
	}

	/// <summary>
	/// The direction of the current or last step.
	/// </summary>
	public PlayerMovementBase.Directions MovementDirection { get; private set; }

	/// <summary>
	/// The direction the player's input points to this frame, null while there is none.
	/// </summary>
	public Point LatestInputDirection { get; private set; }

	/// <summary>
	/// True when none of the four neighbour tiles can be entered and a bomb lies on at least one.
	/// </summary>
	public bool IsTrapped
	{
		get
		{
			if (!IsAlive || Room == null)
			{
				return false;
			}
			foreach (Point direction in Directions())
			{
				if (IsTraversable(Tile + direction))
				{
					return false;
				}
			}
			return EnclosingBombs.Count > 0;
		}
	}

	/// <summary>
	/// The bombs on the four tiles next to the player.
	/// </summary>
	public List<Bomb> EnclosingBombs
	{
		get
		{
			List<Bomb> bomb_table = new List<Bomb>();
			foreach (Bomb bomb in Bomb.BombTable)
			{
				if (bomb != null && !bomb.ItIsDestroyed && bomb.Tile != null)
				{
					Point offset = bomb.Tile - Tile;
					if (Mathf.Abs(offset.x) + Mathf.Abs(offset.y) == 1)
					{
						bomb_table.Add(bomb);
					}
				}
			}
			return bomb_table;
		}
	}

	#region IWeapon
	public WeaponType WeaponType { get { return WeaponType.None; } }

	public TileBehaviour Owner { get { return this; } }

	public int Damage { get { return Data != null ? Data.Damage.Value : 1; } }

	public Chain Chain
	{
		get { return chain; }
		set { chain = value; }
	}
	#endregion

	/// <summary>
	/// Sets the player up as id on tile of room: its data, its actions and its spawn tile. Raises
	/// PLAYER_SPAWN.
	/// </summary>
	public void Initialize(ID id, Room room, Point tile)
	{
		Id = id;
		controllerId = ((int)id - 1) % 4 + 1;
		Data = AdventureData.Instance.GetPlayerData(id);

		IPlayerActions player_actions;
		InControlSingleton.Instance.GetPlayerActions(id, out player_actions);
		PlayerActions = player_actions;

		spawnTile = new Point(tile);
		Initialize(room, tile);

		IsAlive = true;
		disabledInputFlags = InputFlags.None;
		movementOrigin = null;
		movementTarget = null;
		reachedTile = new Point(tile);
		facingDirection = Point.DIRECTION_DOWN;
		ChangeAnimationState("Idle", facingDirection);

		GameManager.Instance.HandleGameEvent(GameEventType.PLAYER_SPAWN, new PlayerEventMessage(this, null));
	}

	protected override void Start()
	{
		base.Start();

		// A player placed without Initialize plays as P1 from where it stands.
		if (Data == null)
		{
			Initialize(ID.P1, Room, Tile);
		}
	}

	protected virtual void Update()
	{
		if (!IsAlive || Data == null || Room == null)
		{
			return;
		}

		if (PlayerActions == null)
		{
			IPlayerActions player_actions;
			InControlSingleton.Instance.GetPlayerActions(Id, out player_actions);
			PlayerActions = player_actions;
			if (PlayerActions == null)
			{
				return;
			}
		}

		LatestInputDirection = ReadInputDirection();

		UpdateMovement();
		UpdateActions();
	}

	#region Movement
	/// <summary>
	/// The direction the player faces.
	/// </summary>
	public Point GetDirection()
	{
		return new Point(facingDirection);
	}

	/// <summary>
	/// The direction of the input this frame, or the facing direction while there is none.
	/// </summary>
	public Point GetLatestInputDirection()
	{
		return LatestInputDirection != null ? new Point(LatestInputDirection) : GetDirection();
	}

	/// <summary>
	/// Whether the player may step onto target_tile.
	/// </summary>
	public bool IsTraversable(Point target_tile)
	{
		if (target_tile == null || Room == null)
		{
			return false;
		}

		// Past the room's edge from the open connection the player's tile stays on: the player walks
		// out of the room until the camera loses it (PLAYER_EXIT).
		if (IsBeyondTheRoom(target_tile))
		{
			return GetTileType() == TileType.ROOM_CONNECTION;
		}

		switch (GetTileType(target_tile, true))
		{
			case TileType.FLOOR:
			case TileType.PATH:
			case TileType.ROOM_CONNECTION:
			case TileType.SHOP:
			case TileType.SHOP_ENTRY:
			case TileType.HAZARD:
			case TileType.PLAYER_SPAWN:
			case TileType.DOOR_OPEN:
			case TileType.BLOCKS_ENEMY:
			case TileType.FLOOR_BRIDGE:
			case TileType.LEVEL_EXIT:
			case TileType.PICKUP_SPAWN:
			case TileType.ENEMY:
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// Disables the given actions; with it_idles the player stops where it is and turns idle.
	/// </summary>
	public void DisableMovement(InputFlags input_flags, bool it_idles = true)
	{
		disabledInputFlags |= input_flags;

		if (it_idles && (input_flags & InputFlags.Movement) != 0)
		{
			SnapToTile();
			ChangeAnimationState("Idle", facingDirection);
		}
	}

	/// <summary>
	/// Enables the given actions again.
	/// </summary>
	public void ReactivateMovement(InputFlags input_flags = InputFlags.All)
	{
		disabledInputFlags &= ~input_flags;
	}

	/// <summary>
	/// Enables or disables one or more actions.
	/// </summary>
	public void TogglePlayerAction(InputFlags input_flags, bool is_enabled)
	{
		if (is_enabled)
		{
			ReactivateMovement(input_flags);
		}
		else
		{
			disabledInputFlags |= input_flags;
		}
	}

	private bool IsEnabled(InputFlags input_flag)
	{
		return (disabledInputFlags & input_flag) == 0;
	}

	/// <summary>
	/// The input direction as a unit step: the stronger axis wins, and a value under 0.5 is no input.
	/// </summary>
	private Point ReadInputDirection()
	{
		Vector2 value = PlayerActions.DirectionValue;
		if (Mathf.Abs(value.x) < 0.5f && Mathf.Abs(value.y) < 0.5f)
		{
			return null;
		}
		if (Mathf.Abs(value.x) >= Mathf.Abs(value.y))
		{
			return new Point(value.x > 0 ? 1 : -1, 0);
		}
		return new Point(0, value.y > 0 ? 1 : -1);
	}

	/// <summary>
	/// Moves toward the target tile at the speed of the data. On a tile centre a held direction
	/// starts the next step when that tile can be entered; a reversed direction turns back at
	/// once; a step in another direction waits for the next centre. Off a centre (after a roll), a
	/// held direction first brings the player back to the centre of its tile. While movement is
	/// disabled the player does not move, and abilities may move it themselves.
	/// </summary>
	private void UpdateMovement()
	{
		if (!IsEnabled(InputFlags.Movement))
		{
			movementOrigin = null;
			movementTarget = null;
			return;
		}

		Point input = LatestInputDirection;
		Vector3 position = transform.position;
		float distance_left = Data.Speed.ToMetersPerSecond() * Time.deltaTime;
		bool it_has_arrived = false;

		// Two passes at most: the rest of one step, then the start of the next.
		for (int pass = 0; pass < 2 && distance_left > 0f; pass++)
		{
			if (movementTarget == null)
			{
				if (input == null)
				{
					break;
				}

				Point origin = new Point(position);
				SetFacing(input);
				if (Mathf.Abs(position.x - origin.x) > 0.001f || Mathf.Abs(position.z - origin.y) > 0.001f)
				{
					movementOrigin = origin;
					movementTarget = origin;
				}
				else
				{
					Point target = origin + input;
					if (!IsTraversable(target))
					{
						ChangeAnimationState("Idle", facingDirection);
						break;
					}
					movementOrigin = origin;
					movementTarget = target;
				}
				MovementDirection = PlayerMovementBase.ToDirection(input);
				ChangeAnimationState("Walk", facingDirection);
			}
			else if (input != null && input == movementOrigin - movementTarget && IsTraversable(movementOrigin))
			{
				// Turning back on the same axis swaps origin and target.
				Point swap = movementOrigin;
				movementOrigin = movementTarget;
				movementTarget = swap;
				SetFacing(input);
				MovementDirection = PlayerMovementBase.ToDirection(input);
				ChangeAnimationState("Walk", facingDirection);
			}

			Vector3 target_position = new Vector3(movementTarget.x, position.y, movementTarget.y);
			Vector3 offset = target_position - position;
			float distance = offset.magnitude;
			if (distance <= distance_left)
			{
				position = target_position;
				distance_left -= distance;
				movementOrigin = null;
				movementTarget = null;
				it_has_arrived = true;
				if (input == null)
				{
					ChangeAnimationState("Idle", facingDirection);
					break;
				}
			}
			else
			{
				position += offset * (distance_left / distance);
				distance_left = 0f;
			}
		}

		transform.position = position;

		if (it_has_arrived)
		{
			OnTileReached(new Point(position));
		}
	}

	/// <summary>
	/// On reaching a tile centre a new turn starts, then the tile update tells what lies here.
	/// Crossing between the path and the room raises ROOM_CHANGE.
	/// </summary>
	private void OnTileReached(Point tile)
	{
		bool it_was_outside = IsOutside(reachedTile);
		bool it_is_outside = IsOutside(tile);
		reachedTile = tile;

		LevelManager.Instance.OnPlayerEvent(PlayerEventType.TURN_START, this);
		LevelManager.Instance.OnPlayerEvent(PlayerEventType.PLAYER_TILE_UPDATE, this);
		if (it_was_outside != it_is_outside)
		{
			LevelManager.Instance.OnPlayerEvent(PlayerEventType.ROOM_CHANGE, this);
		}
	}

	private bool IsOutside(Point tile)
	{
		if (tile == null)
		{
			return false;
		}
		if (IsBeyondTheRoom(tile))
		{
			return true;
		}
		TileType tile_type = GetTileType(tile, true);
		return tile_type == TileType.PATH || tile_type == TileType.ROOM_CONNECTION;
	}

	private bool IsBeyondTheRoom(Point tile)
	{
		return tile.x < 0 || tile.x >= Room.Width || tile.y < 0 || tile.y >= Room.Height;
	}

	private void SetFacing(Point direction)
	{
		facingDirection = new Point(direction);
	}

	/// <summary>
	/// Puts the player back on the centre of the nearest tile it may stand on and ends the step.
	/// </summary>
	private void SnapToTile()
	{
		if (movementTarget == null)
		{
			return;
		}
		Vector3 position = transform.position;
		Point nearest = new Point(position);
		if (nearest != movementTarget && nearest != movementOrigin)
		{
			nearest = movementOrigin;
		}
		transform.position = new Vector3(nearest.x, position.y, nearest.y);
		movementOrigin = null;
		movementTarget = null;
	}

	private static IEnumerable<Point> Directions()
	{
		yield return Point.DIRECTION_UP;
		yield return Point.DIRECTION_RIGHT;
		yield return Point.DIRECTION_DOWN;
		yield return Point.DIRECTION_LEFT;
	}
	#endregion

	#region Actions
	/// <summary>
	/// The buttons pressed this frame: bomb, special, ability and consumable, each while enabled.
	/// </summary>
	private void UpdateActions()
	{
		if (IsEnabled(InputFlags.Bomb) && PlayerActions.UseBombWasPressed && !Data.Bomb.IsEmpty)
		{
			Data.Bomb.Use(this);
		}
		if (IsEnabled(InputFlags.Special) && PlayerActions.UseSpecialWasPressed)
		{
			Data.Special.Use(this);
		}
		if (IsEnabled(InputFlags.Ability) && PlayerActions.UseAbilityWasPressed)
		{
			Data.Ability.Use(this);
		}
		if (IsEnabled(InputFlags.Consumable) && PlayerActions.UseConsumableWasPressed)
		{
			Data.Consumable.Use(this);
		}
	}

	/// <summary>
	/// Rewards a chain of hits with the combo popup.
	/// </summary>
	public void HandleCombo(Chain combo_chain, int reward_xp)
	{
		if (FeedbackManager.Instance != null && FeedbackManager.Instance.comboPopup != null)
		{
			FeedbackManager.Instance.DisplayComboPopup(combo_chain, this, reward_xp);
		}
	}
	#endregion

	#region Animation
	/// <summary>
	/// Plays animation facing direction: the clip name is animation plus Side, Down or Up, and
	/// the sprite is flipped for sideways clips facing left.
	/// </summary>
	public void ChangeAnimationState(string animation, Point direction)
	{
		if (direction == null)
		{
			direction = facingDirection;
		}
		if (direction.x != 0)
		{
			animation += "Side";
		}
		else
		{
			animation += (direction.y < 0 ? "Down" : "Up");
		}

		if (sprite != null)
		{
			Vector3 scale = sprite.localScale;
			scale.x = Mathf.Abs(scale.x) * (direction.x < 0 ? -1 : 1);
			sprite.localScale = scale;
		}

		if (animator != null)
		{
			animator.TryPlay(animation, 0, float.NegativeInfinity);
		}
	}

	/// <summary>
	/// Flashes the character between two colours count times, interval seconds each.
	/// </summary>
	public void Blink(Color color, Color blink_color, int count, float interval)
	{
		StartCoroutine(BlinkRoutine(color, blink_color, count, interval));
	}

	private IEnumerator BlinkRoutine(Color color, Color blink_color, int count, float interval)
	{
		for (int i = 0; i < count; i++)
		{
			if (characterRenderer != null)
			{
				characterRenderer.color = (i % 2 == 0) ? blink_color : color;
			}
			yield return new WaitForSeconds(interval);
		}
		if (characterRenderer != null)
		{
			characterRenderer.color = color;
		}
	}
	#endregion

	#region Damage
	public override bool GetDamage(IWeapon weapon)
	{
		bool were_damaged = false;
		if (weapon.Chain == null)
		{
			were_damaged = GetDamage(weapon.Owner, weapon.Damage, weapon);
		}
		else if (weapon.Chain.HasNotHitMe(this))
		{
			if (GetDamage(weapon.Owner, weapon.Damage, weapon))
			{
				weapon.Chain.AddHit(this, weapon);
				were_damaged = true;
			}
		}
		return were_damaged;
	}

	/// <summary>
	/// Takes damage unless dead, invulnerable or recovering from the last hit; a flame or bullet
	/// may be avoided by chance. Raises PLAYER_GET_DAMAGE, and dies when no health is left.
	/// </summary>
	public override bool GetDamage(TileBehaviour inflictor, int damage, IWeapon weapon = null)
	{
		if (!IsAlive || isInvulnerable || itIsRecovering || damage <= 0)
		{
			return false;
		}

		if (weapon != null)
		{
			if (weapon.WeaponType == WeaponType.Explosive && Data.FlameAvoidance.ShouldBeApplied())
			{
				return false;
			}
			if ((weapon.WeaponType == WeaponType.Colt || weapon.WeaponType == WeaponType.Shotgun) && Data.BulletAvoidance.ShouldBeApplied())
			{
				return false;
			}
		}

		Data.HealthProperties.DecreaseValue(PropertyType.HEALTH, damage);
		AudioManager.Instance.Play(AudioTrigger.PLAYER_DAMAGE);
		if (LevelManager.Instance.CameraShake != null)
		{
			LevelManager.Instance.CameraShake.Shake(0.2f);
		}

		new PlayerEvt(GameEventType.PLAYER_GET_DAMAGE, this, inflictor, weapon).Dispatch();
		GameManager.Instance.HandleGameEvent(GameEventType.PLAYER_GET_DAMAGE, new PlayerEventMessage(this, inflictor));

		if (Data.HealthProperties.IsDead)
		{
			Die(inflictor, weapon);
		}
		else
		{
			StartCoroutine(RecoverRoutine());
		}

		return true;
	}

	private IEnumerator RecoverRoutine()
	{
		itIsRecovering = true;
		int count = Mathf.Max(2, Mathf.RoundToInt(invulnerabilityDuration / 0.1f));
		yield return StartCoroutine(BlinkRoutine(Color.white, new Color(1, 1, 1, 0), count, 0.1f));
		itIsRecovering = false;
	}

	/// <summary>
	/// The player stops and plays its death; DEATH goes to LevelManager at once and PLAYER_DEATH, with
	/// the murderer, to GameManager when the death animation ends.
	/// </summary>
	private void Die(TileBehaviour murderer, IWeapon weapon)
	{
		IsAlive = false;
		StopAllCoroutines();
		itIsRecovering = false;
		if (characterRenderer != null)
		{
			characterRenderer.color = Color.white;
		}
		DisableMovement(InputFlags.All, false);
		SnapToTile();
		ChangeAnimationState("Death", facingDirection);
		AudioManager.Instance.Play(AudioTrigger.PLAYER_DEATH);

		new PlayerDeathEvent(murderer as Enemy, weapon).Dispatch();
		LevelManager.Instance.OnPlayerEvent(PlayerEventType.DEATH, this);
		StartCoroutine(DeathRoutine(murderer));
	}

	/// <summary>
	/// PLAYER_DEATH reaches GameManager once the death animation has played, so the explosion that
	/// killed the player has finished its chain (and counted the kill) before a respawn or game over.
	/// </summary>
	private IEnumerator DeathRoutine(TileBehaviour murderer)
	{
		AnimationClip death_clip = animator == null ? null : animator.CurrentAnimationClip;
		yield return new WaitForSeconds(death_clip == null ? 0f : death_clip.length);
		GameManager.Instance.HandleGameEvent(GameEventType.PLAYER_DEATH, new PlayerEventMessage(this, murderer));
	}

	/// <summary>
	/// Brings the player back on its spawn tile with fresh data. Raises PLAYER_RESPAWN.
	/// </summary>
	public void Respawn()
	{
		StopAllCoroutines();
		Data.Reset();

		movementOrigin = null;
		movementTarget = null;
		transform.position = new Vector3(spawnTile.x, transform.position.y, spawnTile.y);
		Tile = new Point(spawnTile);
		reachedTile = new Point(spawnTile);

		IsAlive = true;
		isInvulnerable = false;
		itIsRecovering = false;
		disabledInputFlags = InputFlags.None;
		facingDirection = Point.DIRECTION_DOWN;
		ChangeAnimationState("Idle", facingDirection);

		GameManager.Instance.HandleGameEvent(GameEventType.PLAYER_RESPAWN, new PlayerEventMessage(this, null));
		StartCoroutine(RecoverRoutine());
	}
	#endregion

	public override void Dispose()
	{
		if (ItIsDisposed)
		{
			return;
		}
		StopAllCoroutines();
		IsAlive = false;
		base.Dispose();
	}
}
