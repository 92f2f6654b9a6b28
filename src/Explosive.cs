/*
 * An abstract grid bomb that keeps itself in a static registry and, when detonated, spreads flames
 * tile by tile as chained coroutines. Detonate picks a propagation pattern and starts
 * SpawnFlameRoutine instances. Each routine waits, steps one tile and asks SpawnFlame whether a
 * flame may appear there; SpawnFlame may detonate or damage what it hits and lowers the remaining
 * power by ref. flameTable (burning tiles) and spawnFlameRoutineCount (routines in flight) are
 * shared across all routines. When both show the blast is over, Dispose runs, and it waits on the
 * Chain if this bomb owns it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class Explosive : TileGridBehaviour, IWeapon
{
	public	enum Direction{ None, Up, Right, Down, Left }
	public	enum PropagationType{ Default, Nuclear, Snake, SnakeSeeker, SnakeControlled, Random }
	private	enum ExplosionDetailType{ Default, Molotov }

//	STATIC
	public	static List<Explosive>	ExplosiveTable
	{
		get
		{
			if (null == explosiveTable)
				explosiveTable = new List<Explosive>();

			return explosiveTable;
		}
	}
	/// <summary>
	/// Counts exact type matches only, since GetType() is compared to typeof(T), so subclasses of T
	/// are not counted. Reads the field directly, so it returns 0 before any list exists instead of
	/// creating one.
	/// </summary>
	public	static int	Count<T>()
	{
		int	res = 0;

		if (null == explosiveTable)
			return (res);

		System.Type	type = typeof(T);

		foreach (Explosive exp in explosiveTable)
		{
			if (exp.GetType() == type)
				++res;
		}

		return res;
	}

//	EXPORT	
	public	Flame				flamePrefab;
	public	GameObject			mushroom;
	public	GameObject			shockWave;

	[SerializeField]
	private	ExplosionDetailType	explosionDetail = ExplosionDetailType.Default;
	[SerializeField]
	[EnumFlags]
	private	ExplosiveType		type;
	[SerializeField]
	private	PropagationType		propagationType = PropagationType.Default;
	[SerializeField]
	private	WeaponType			weaponType = WeaponType.Explosive;

	/// <summary>
	/// Unit steps per Direction, with y growing upward. Grid y becomes world z when flames are
	/// placed (new Vector3(x, 0, y)).
	/// </summary>
	private	static Point	DIRECTION_UP = new Point(0, 1);
	private static Point	DIRECTION_RIGHT = new Point(1, 0);
	private static Point	DIRECTION_DOWN = new Point(0, -1);
	private static Point	DIRECTION_LEFT = new Point(-1, 0);
	/// <summary>
	/// Grid positions currently burning for this explosion. A routine skips any tile already
	/// listed, and the list is cleared at each Detonate.
	/// </summary>
	private	List<Point>		flameTable;
	/// <summary>
	/// Routines that started with positive power and have not yet finished. OnDestroyFlame ends the
	/// explosion only when this is zero.
	/// </summary>
	private	int				spawnFlameRoutineCount = 0;
	/// <summary>
	/// Enemy that SnakeSeeker flames are currently steering toward.
	/// </summary>
	private	TileBehaviour	target = null;
	private	int				damagedEnemies;

//	INTERNAL DEBUG ONLY
	private	List<SpriteRenderer>	debug_areaOffEffect = null;
//	END OF INTERNAL DEBUG ONLY
	private List<TileBehaviour>		targetTable = null;

	private	static List<Explosive>	explosiveTable;



	protected Explosive()
	{
	}



	/// <summary>
	/// After detonation the setter does nothing, so PlayBombSound and later reads see the flags the
	/// blast started with.
	/// </summary>
	public	ExplosiveType	Type
	{
		get { return type; }
		set { 
			if (!HasDetonated) {
				type = value;
			}
		}
	}
	public	PropagationType	Propagation	{ get { return propagationType; } }

	public	List<GameObject>	DamagedObjects { get; private set; }
	public	bool	HasDetonated { get; private set; }
	protected bool IsExploding { get; private set; }
	public	int	Power { get; protected set; }
	public	int	Damage{ get { return 1; } }
	public	int	DamagedEnemies { get { return damagedEnemies; } }
	public	TileBehaviour	Owner { get; protected set; }
	public	Chain	Chain { get; set; }
	public	WeaponType	WeaponType { get { return WeaponType.Explosive; } }
	public	ExplosiveAreaOffEffect	AreaOffEffect { get; private set; }



	/// <summary>
	/// AreaOffEffect is built here because Initialize and LateUpdate both call it, and Awake runs
	/// before either.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		ExplosiveTable.Add(this);
		AreaOffEffect = new ExplosiveAreaOffEffect();
	}

	/// <summary>
	/// Resets detonation state and gives the bomb its own Chain. GetDamage(IWeapon) may later swap
	/// that Chain for the chain of whatever hit it.
	/// </summary>
	protected override void Start()
	{
		base.Start();

		HasDetonated = false;
		IsExploding = false;
		Chain = new Chain(this);
		DamagedObjects = new List<GameObject>(5);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		ExplosiveTable.Remove(this);

//		INTERNAL DEBUG ONLY
		if (null != debug_areaOffEffect)
		{
			foreach (SpriteRenderer sr in debug_areaOffEffect)
				Destroy(sr);
			
			debug_areaOffEffect.Clear();
		}
//		END OF INTERNAL DEBUG ONLY
	}

	void LateUpdate()
	{
		AreaOffEffect.Update(this);
	}



	/// <summary>
	/// Stores owner and power and places the bomb on the current room's main grid. It then
	/// refreshes the area of effect at once, so it is valid before the first LateUpdate.
	/// </summary>
	public	void	Initialize(TileBehaviour owner, Point tile, int power)
	{
		Owner = owner;

		Power = power;

		Initialize(LevelManager.Instance.CurrentRoom.MainGrid, tile);

		AreaOffEffect.Update(this);
	}

	/// <summary>
	/// ItIsDisposed makes repeated calls no-ops. A bomb that owns its Chain defers disposal to
	/// DisposeRoutine; any other bomb disposes immediately.
	/// </summary>
	public override void Dispose()
	{
		if (ItIsDisposed)
			return;

		if (null != Chain && Chain.Owner == this)
		{
			StartCoroutine(DisposeRoutine());
			return;
		}

		base.Dispose();
	}

	/// <summary>
	/// A bomb hit before detonating joins the attacker's chain. In Adventure mode, an unowned bomb
	/// hit by a Player's weapon takes that Player as Owner. What happens next is left to the base
	/// GetDamage.
	/// </summary>
	public override bool GetDamage(IWeapon weapon)
	{
		if (HasDetonated)
			return false;

		if (null != weapon.Chain)
		{
			weapon.Chain.AddNode(weapon, this);
			Chain = weapon.Chain;
		}

		if (null == Owner && GameManager.Instance.GameType == GameType.Adventure && weapon.Owner is Player)
			Owner = weapon.Owner;

		return base.GetDamage(weapon);
	}

	public	void	OverrideChain(Chain chain)
	{
		Chain = chain;
	}

	/// <summary>
	/// Any hit before detonation disposes the bomb and reports success; after detonation it reports
	/// false.
	/// </summary>
	public override bool GetDamage(TileBehaviour inflictor, int damage, IWeapon weapon = null)
	{
		if (HasDetonated)
			return false;

		Dispose();

		return true;
	}

	/// <summary>
	/// One-shot, guarded by HasDetonated. The shockwave spawns one unit above the bomb as its
	/// child, and the mushroom spawns at the bomb itself. flameTable and the routine counter are
	/// reset before any routine starts.
	/// </summary>
	public	void	Detonate(int power, float delay = 0.015f, bool is_water_side_explosion = false)
	{
		if (!HasDetonated)
		{
			HasDetonated = true;
			IsExploding = true;

			Vector3 pos = transform.position;
			++pos.y;

			GameObject shockwave = (GameObject) Instantiate(shockWave, pos, Quaternion.identity);
			
			shockwave.transform.parent = gameObject.transform;
			
			Player	player = Owner as Player;
			
			Instantiate(mushroom, transform.position, Quaternion.identity);

			if (null == flameTable)
				flameTable = new List<Point>();
			else
				flameTable.Clear();

			spawnFlameRoutineCount = 0;

			switch(propagationType)
			{
			// Also handles Nuclear and Random. A power-1, Direction.None routine burns the bomb's
			// own tile, and four routines spread outward with the full power.
			default:
				StartCoroutine(SpawnFlameRoutine(Tile, Direction.None, 1, delay, ExplosiveType.Nothing));
				StartCoroutine(SpawnFlameRoutine(Tile, Direction.Up, power, delay, type));
				StartCoroutine(SpawnFlameRoutine(Tile, Direction.Right, power, delay, type));
				StartCoroutine(SpawnFlameRoutine(Tile, Direction.Down, power, delay, type));
				StartCoroutine(SpawnFlameRoutine(Tile, Direction.Left, power, delay, type));
				break;

			case PropagationType.Snake:
				// Snake length grows with power: for example, power 2 gives 15 + 10 = 25 steps.
				power = 15 + (power * 5);
				StartCoroutine(SpawnFlameRoutine(Tile, Direction.None, power, 0.05f, type));
				break;

			case PropagationType.SnakeControlled:
				// Needs Owner to be a Player. Movement is restored in OnDestroyFlame when the
				// explosion ends.
				player.DisableMovement(Player.InputFlags.All, false);
				StartCoroutine(SpawnFlameRoutine(Tile, Direction.None, power, 0.15f, type));
				break;

			case PropagationType.SnakeSeeker:
				target = GetClosestTarget(Tile);
				if (null == target)
				{
					// With no reachable enemy the bomb permanently becomes Default and spreads in
					// a cross.
					propagationType = PropagationType.Default;
					goto default;
				}
				else
				{
					StartCoroutine(SpawnFlameRoutine(Tile, Direction.None, power, 0.05f, type));
				}
				break;
			}

			PlayBombSound(propagationType, Type);

			// Water-side explosions raise no BOMB_DETONATION event and leave no floor mark.
			if (!is_water_side_explosion)
			{
				LevelManager.Instance.OnTileEvent(TileEventType.BOMB_DETONATION, this);
				AddExplosionMark(Tile);
			}
		}
	}

	/// <summary>
	/// Exits without counting itself when power is 0 or less, and that is how every spread stops.
	/// Example, Default power 3 upward from (5,5): (5,6) leaves power 2, (5,7) leaves 1, (5,8)
	/// leaves 0. The routine started with 0 then returns at once, so three flames appear.
	/// </summary>
	private	IEnumerator	SpawnFlameRoutine(Point position, Direction direction, int power, float delay, ExplosiveType explosive_type)
	{
		if (0 < power)
		{
			Flame flame;
			++spawnFlameRoutineCount;

			if (0 < delay)
				yield return new WaitForSeconds(delay);

			if (PropagationType.SnakeControlled == propagationType)
			{
				// Only an exact ±1 on an axis changes course, checked in the order Up, Right,
				// Down, Left. Otherwise the previous direction is kept.
				Vector2	dir_value = (Owner as Player).PlayerActions.DirectionValue;
				if (1f == dir_value.y)
					direction = Direction.Up;
				else if (1f == dir_value.x)
					direction = Direction.Right;
				else if (-1f == dir_value.y)
					direction = Direction.Down;
				else if (-1f == dir_value.x)
					direction = Direction.Left;
			}

			if (PropagationType.SnakeSeeker == propagationType)
			{
				direction = GetDirectionToTarget(position, explosive_type);
			}

			// Direction.None leaves position unchanged, which is how the first flame lands on the
			// bomb's own tile.
			switch (direction)
			{
			case Direction.Up:		position += DIRECTION_UP; break;
			case Direction.Right:	position += DIRECTION_RIGHT; break;
			case Direction.Down:	position += DIRECTION_DOWN; break;
			case Direction.Left:	position += DIRECTION_LEFT; break;
			}
			
			// Checked after the delay, so a tile claimed meanwhile by another routine is not
			// burned twice.
			bool continue_spreading = !flameTable.Contains(position);
			if (continue_spreading)
			{
				flame = SpawnFlame(position.x, position.y, explosive_type, ref power);
				if (null != flame)
				{
					flameTable.Add(position);

					flame.parent = this;

					flame.Initialize(TileGrid, position);
					flame.transform.SetParent(transform, true);
					// The lambda captures this routine's flame. Its disposal removes the tile from
					// flameTable and may end the explosion.
					flame.onDispose.AddListener( (TileBehaviour a) => { OnDestroyFlame(flame); } );

					switch(propagationType)
					{
					// Each Nuclear flame branches four ways, flooding outward until power runs
					// out. flameTable stops routines from doubling back.
					case PropagationType.Nuclear:
						StartCoroutine(SpawnFlameRoutine(position, Direction.Up, power, delay, explosive_type));
						StartCoroutine(SpawnFlameRoutine(position, Direction.Right, power, delay, explosive_type));
						StartCoroutine(SpawnFlameRoutine(position, Direction.Down, power, delay, explosive_type));
						StartCoroutine(SpawnFlameRoutine(position, Direction.Left, power, delay, explosive_type));
						break;

					case PropagationType.Snake:
						// Tries the four directions in random order and drops each one
						// IsAvailableDirection rejects. If none is left the snake simply ends.
						List<Direction>	availableDirection = new List<Direction>(new Direction[]{ Direction.Up, Direction.Right, Direction.Down, Direction.Left });
						while (0 < availableDirection.Count)
						{
							int index = Random.Range(0, availableDirection.Count);

							if (IsAvailableDirection(position, availableDirection[index]))
							{
								StartCoroutine(SpawnFlameRoutine(position, availableDirection[index], power, delay, explosive_type));
								break;
							}
							else
							{
								availableDirection.RemoveAt(index);
								continue;
							}
						}
						break;

					case PropagationType.SnakeSeeker:
						// Direction.None means the target was reached or lost, so the seeker
						// stops.
						if (Direction.None == direction)
							break;

						goto default;

					default:
						StartCoroutine(SpawnFlameRoutine(position, direction, power, delay, explosive_type));
						break;
					}
				}
			}

			--spawnFlameRoutineCount;
			// If no flame exists (none spawned, or all already gone), nothing will call
			// OnDestroyFlame, so the explosion ends here.
			if (null == flameTable || 0 == flameTable.Count)
			{
				IsExploding = false;
				Dispose();
			}
		}
	}

	/// <summary>
	/// Snake turns only onto tiles not already burning and of a walkable type. BLOCKS_ENEMY is
	/// missing here, although SpawnFlame would burn through it.
	/// </summary>
	private	bool	IsAvailableDirection(Point current_position, Direction direction)
	{
		Point checkPoint;
		switch (direction)
		{
		case Direction.Up:		checkPoint = current_position + DIRECTION_UP; break;
		case Direction.Right:	checkPoint = current_position + DIRECTION_RIGHT; break;
		case Direction.Down:	checkPoint = current_position + DIRECTION_DOWN; break;
		case Direction.Left:	checkPoint = current_position + DIRECTION_LEFT; break;
		default:
			return false;
		}

		if (flameTable.Contains(checkPoint))
			return false;

		switch(TileGrid.GetTileType(checkPoint.x, checkPoint.y))
		{
		case TileType.FLOOR:
		case TileType.PATH:
		case TileType.DESTRUCTIBLE:
		case TileType.DOOR_OPEN:
		case TileType.BRIDGE:
		case TileType.CHEST_SPECIAL:
		case TileType.FLOOR_BRIDGE:
		case TileType.BOSS_HATCH:
			return true;
		}

		return false;
	}

	/// <summary>
	/// Runs A* from position to each enemy not yet targeted and keeps the shortest path by node
	/// count. Unreachable enemies are skipped. The result is recorded even when it is null.
	/// </summary>
	private	TileBehaviour	GetClosestTarget(Point position)
	{
		if (null == LevelManager.Instance.RegisteredEnemyTable)
			return null;

		Utility.AI.PathFinding.AStar<Point> astar = new Utility.AI.PathFinding.AStar<Point>();

		int	min = int.MaxValue;
		TileBehaviour as_target = null;
		if (null == targetTable)
			targetTable = new List<TileBehaviour>();

		foreach (Enemy target in LevelManager.Instance.RegisteredEnemyTable)
		{
			if (targetTable.Contains(target))
				continue;

			List<Point> path = astar.FindPath(position, target.Tile, AStarGetNodeNeighbours, AStarCalculateCost);

			if (null != path && path.Count < min)
			{
				min = path.Count;
				as_target = target;
			}
		}

		targetTable.Add(as_target);

		return as_target;
	}

	private	Direction	GetDirectionToTarget(Point position, ExplosiveType explosive_type)
	{
		// On reaching the target, or with none set, a new target is chosen only if the
		// SeekingActorOnly flag is set; otherwise the seeker stops.
		if (null == target || target.Tile == position)
		{
			if (ExplosiveType.SeekingActorOnly == (explosive_type & ExplosiveType.SeekingActorOnly))
			{
				target = GetClosestTarget(position);
				if (null == target)
					return Direction.None;
			}
			else
				return Direction.None;
		}

		Utility.AI.PathFinding.AStar<Point> astar = new Utility.AI.PathFinding.AStar<Point>();
		List<Point> path = astar.FindPath(position, target.Tile, AStarGetNodeNeighbours, AStarCalculateCost);

		if (null != path)
		{
			// path[1] is taken as the next step after the start. For example, position (2,2) and
			// step (2,3) give dir (0,1), which is Up.
			Point parsePoint = path[1];

			if (parsePoint.x == position.x || parsePoint.y == position.y)
			{
				Point dir = parsePoint - position;
				if (1 == dir.y)
					return Direction.Up;
				else if (1 == dir.x)
					return Direction.Right;
				else if (-1 == dir.y)
					return Direction.Down;
				else if (-1 == dir.x)
					return Direction.Left;
			}
		}

		return Direction.None;
	}

	/// <summary>
	/// Four-connected neighbours for A*, restricted to the tile types IsNeighbourTraversable
	/// accepts.
	/// </summary>
	private	List<Point>	AStarGetNodeNeighbours(Point node)
	{
		List<Point> neighbours = new List<Point>();

		Point testNeighbourUp = new Point(node.x, node.y + 1);
		Point testNeighbourRight = new Point(node.x + 1, node.y);
		Point testNeighbourDown = new Point(node.x, node.y - 1);
		Point testNeighbourLeft = new Point(node.x - 1, node.y);

		if (IsNeighbourTraversable(testNeighbourUp))
			neighbours.Add(testNeighbourUp);
		if (IsNeighbourTraversable(testNeighbourRight))
			neighbours.Add(testNeighbourRight);
		if (IsNeighbourTraversable(testNeighbourDown))
			neighbours.Add(testNeighbourDown);
		if (IsNeighbourTraversable(testNeighbourLeft))
			neighbours.Add(testNeighbourLeft);

		return neighbours;
	}

	private	bool	IsNeighbourTraversable(Point neighbour)
	{
		switch(TileGrid.GetTileType(neighbour.x, neighbour.y))
		{
		case TileType.FLOOR:
		case TileType.PATH:
		case TileType.BRIDGE:
		case TileType.BLOCKS_ENEMY:
		case TileType.DESTRUCTIBLE:
		case TileType.DOOR_OPEN:
		case TileType.CHEST_SPECIAL:
		case TileType.FLOOR_BRIDGE:
		case TileType.BOSS_HATCH:
			return true;
		}

		return false;
	}

	/// <summary>
	/// Manhattan distance: for example, (1,1) to (4,3) costs 3 + 2 = 5.
	/// </summary>
	private	int	AStarCalculateCost(Point node, Point goal)
	{
		return Mathf.Abs(goal.x - node.x) + Mathf.Abs(goal.y - node.y);
	}

	/// <summary>
	/// Returns null with power forced to 0 whenever spreading must stop. On success it returns a
	/// new flame and usually costs one power.
	/// </summary>
	private	Flame	SpawnFlame(int x, int y, ExplosiveType explosive_type, ref int power)
	{
		bool isIndestructible = (ExplosiveType.Indestructible == (explosive_type & ExplosiveType.Indestructible));
		bool isUnthrowable = (ExplosiveType.Unthrowable == (explosive_type & ExplosiveType.Unthrowable));

		switch(TileGrid.GetTileType(x, y))
		{
		case TileType.FLOOR:
		case TileType.PATH:
		case TileType.BRIDGE:
		case TileType.BLOCKS_ENEMY:
		case TileType.DOOR_OPEN:
		case TileType.FLOOR_BRIDGE:
		case TileType.BOSS_HATCH:
		case TileType.ENEMY:
			break;

		// A bomb on this tile is detonated, otherwise the tile becomes PATH. Without the
		// Unthrowable flag the flame stops here; with it the flame burns on.
		case TileType.DESTRUCTIBLE:
		case TileType.CHEST_SPECIAL:
			if (!TryDetonatedExplosive(x, y))
				TileGrid.SetTileType(x, y, TileType.PATH, false, false);
			
			if (!isUnthrowable)
				goto default;

			break;
		
		case TileType.BOMB:
		case TileType.BARREL:
			// The bomb's own tile burns normally. Any other bomb or barrel is set off and blocks
			// the flame.
			if (x != Tile.x || y != Tile.y)
			{
				TryDetonatedExplosive(x, y);
				goto default;
			}
			break;

		case TileType.BLOCKED:
			DoDamage(Room.GetTileInstance(x, y), Tile);
			goto default;

		// An existing flame of this same explosion blocks a non-seeker flame. Any other hazard is
		// replaced by the new flame.
		case TileType.HAZARD:
			GameObject origin = Room.GetTileInstance(x, y);
			Flame	originFlame = (null == origin) ? null : origin.GetComponent<Flame>();
			if (null != originFlame && originFlame.parent == this && PropagationType.SnakeSeeker != propagationType)
				goto default;

			DestroyFlame(Room.GetTileInstance(x, y));
			break;

		default:
			power = 0;
			return null;
		}

		if (null != LevelManager.Instance.RegisteredEnemyTable && 0 < LevelManager.Instance.RegisteredEnemyTable.Count)
		{
			foreach (Enemy enemy in LevelManager.Instance.RegisteredEnemyTable)
			{
				Point tile = new Point(x, y);
				// Points from the flame tile back toward the bomb. An enemy within one unit that
				// can block from that side stops the flame.
				Point inflictorDirection = Tile - tile;
				Vector3 vtile = new Vector3((float)x, 0f, (float)y);

				if (1f > Vector3.Distance(enemy.gameObject.transform.position, vtile) && enemy.CanBlockAttack(inflictorDirection, Owner))
				{
					power = 0;
					return null;
				}
			}
		}

		// SnakeSeeker length is limited by reaching targets rather than by power.
		if (!isIndestructible && PropagationType.SnakeSeeker != propagationType)
			power -= 1;

		return (Flame)Instantiate(flamePrefab, new Vector3((float)x, 0f, (float)y), Quaternion.identity);
	}

	/// <summary>
	/// Damages the first other registered bomb on the tile; its GetDamage then links it into this
	/// bomb's chain.
	/// </summary>
	private	bool	TryDetonatedExplosive(int x, int y)
	{
		foreach (Explosive exp in explosiveTable)
		{
			if (exp == this)
				continue;

			if (exp.Tile.x == x && exp.Tile.y == y)
			{
				exp.GetDamage(this);
				return true;
			}
		}

		return false;
	}

	private	void DestroyFlame(GameObject obj)
	{
		if (null != obj)
		{
			Flame flame = obj.GetComponent<Flame>();

			if (null != flame)
				flame.Dispose();
		}
	}

	/// <summary>
	/// Once no routine is pending, any flame disposal ends the explosion and gives a
	/// SnakeControlled owner its movement back.
	/// </summary>
	private	void	OnDestroyFlame(Flame flame)
	{
		flameTable.Remove(flame.Tile);

		if (0 == spawnFlameRoutineCount)
		{
			if (PropagationType.SnakeControlled == propagationType && null != Owner && Owner.enabled)
				(Owner as Player).ReactivateMovement(Player.InputFlags.All);

			IsExploding = false;
			Dispose();
		}
	}

	private	void	AddExplosionMark(Point tile)
	{
		GameObject prefab;
		switch(explosionDetail)
		{
		case ExplosionDetailType.Molotov:
			prefab = LevelManager.Instance.Tileset.GetTilePrefab(TileType.FLOOR_MOLOTOV);
			break;

		default:
			prefab = LevelManager.Instance.Tileset.GetTilePrefab(TileType.FLOOR_FOOTPRINTS);
			break;
		}

		// No mark is left if the tileset lacks the prefab or the prefab has no TileBehaviour.
		TileBehaviour origin = prefab == null ? null : prefab.GetComponent<TileBehaviour>();

		if (null != origin)
		{
			Room room = LevelManager.Instance.CurrentRoom;
			SpawnSingle spawner = new SpawnSingle(SpawnableType.DETAIL, tile);
			spawner.Initialize(room, origin);
			spawner.Spawn(room, null);

			LevelManager.Instance.CurrentRoom.AddDetailSpawner(spawner);
		}
	}

	/// <summary>
	/// Each object takes damage at most once per bomb, and is recorded only when its GetDamage
	/// reports success.
	/// </summary>
	public	void	DoDamage(GameObject obj, Point tile)
	{
		if (null == obj || DamagedObjects.Contains(obj))
			return;

		TileBehaviour behaviour = obj.GetComponent<TileBehaviour>();

		if (null != behaviour && behaviour.GetDamage(this))
		{
			DamagedObjects.Add(obj);

			if (behaviour is Enemy)
				++damagedEnemies;
		}
	}

	public	void	DisposeOnRoomClose()
	{
		LevelManager.Instance.CameraShake.Shake(0.25f);
		// With power 0 in the Default pattern, only the bomb's own tile burns, because the
		// directional routines exit at once.
		Detonate(0, 0f, false);
	}

	public	void	PlayBombSound(PropagationType propagation, ExplosiveType explosive_type)
	{
		Utility.Audio.AudioTrigger trigger;

		// Matches only the single value SeekingActorOnly ^ Unthrowable. Any other flag combination
		// falls through to the propagation-based sound.
		if (ExplosiveType.SeekingActorOnly == (explosive_type ^ ExplosiveType.Unthrowable))
			trigger = Utility.Audio.AudioTrigger.POWER_EXPLOSION;
		else
		{
			switch(propagation)
			{
			default:
				trigger = Utility.Audio.AudioTrigger.BOMB_EXPLOSION;
				break;

			case PropagationType.Nuclear:
				trigger = Utility.Audio.AudioTrigger.NUCLEAR_EXPLOSION;
				break;
			}
		}

		Utility.Audio.AudioManager.Instance.Play(trigger);
	}



	private	IEnumerator	DisposeRoutine()
	{
		// Set first so that Dispose calls made during the wait return early. TryDestroy is retried
		// once per frame.
		ItIsDisposed = true;

		while (!Chain.TryDestroy())
			yield return null;

		base.Dispose();
	}
}
