using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Utility.Client;
using Utility.DataStructures;
using Utility.Serialization;
using Utility.AI.PathFinding;
using Utility.Audio;
using Utility.Input;
using UnityEngine.UI;

public abstract class Enemy : RoomBehaviour {

	[HeaderAttribute("Base Settings")]
	[StringSerializableEnum]
	public StringSerializedEnemyType enemyType; //enemyType

	public string enemyName; //Utilizado para trocar animacoes

	public Color enemyColor; //Utilizado para ser a cor de trans da hitbox

	public int maxHealth; //Vida maxima

	public int viewRange; //Range de visao do inimigo: lança flechas, é avistado em locais determinados; Algo do gênero.

	public TileBehaviour corpsePrefab; //Prefab do corpo que será gerado	

	public TileBehaviour ghostCorpsePrefab; //Prefab do corpo que será gerado	

	public GameObject heartContainer; //Container do coracao

	public GameObject heartFilled; //Imagem do coracao de vida
    
    public ItemList dropList;

    public int xpDrop;  //XP drop

    public Range manaDrop;   //Mana drop. range is inclusive

    public int goldDrop;    //Gold drop

	[HeaderAttribute("Movement Settings")]
	[RangeAttribute(0f, 100f)]
	public int chanceOfWalkingStraight;

	public float speed; //Velocidade do inimigo

	public int minTilesToWalk; //Minimo de tiles que o inimigo andara sem dar meia volta

	public int maxTilesToWalk;  //Maximo de tiles que o inimigo andara sem dar meia volta

	[HideInInspector]
	public int tilesToWalk; //Tiles que faltam para o inimigo dar meia-volta

	[HeaderAttribute("Damage Settings")]
	public float playerCollisionDistance; //Player Collision Range

	public float timeBetweenHits;	//Tempo entre danos

	public int damageOnCollision; //Seta apenas se for causar dano por colisao

	[HeaderAttribute("States Settings")]
	public float spotDuration;	//Tempo que permanece no alerterDuration

	public float minIdleDuration;	//Tempo minimo parado antes de reagir a uma bomba

	public float maxIdleDuration;	//Tempo maximo parado antes de reagir a uma bomba

	public AudioTrigger spotAudioTrigger;	//Audio quando se liga para o player


	protected float currentTimeToNextHit;	//[PRIVATE] Tempo ate poder causar o proximo hit no player

	protected GameObject[] healthContainers;     //GameObject que representam a barrinha do boss

	protected Canvas healthPanel; //Canvas da barrinha de vida, antigamente GameObject:healthPanel

	[HideInInspector]
	public bool hasDamagedPlayer; //[PRIVATE] Diz se acabou de causar dano no player

	protected string currentAnimationState;

	public Player Player {
		get;
		protected set;
	}

	private int currentHealth;   //[PRIVATE] Vida atual do inimigo

	public int CurrentHealth {
		get { 
			return this.currentHealth; 
		}
		set { 
			// Clamping at zero lets GetDamage test for death with == 0 even on overkill: health 2
			// hit for 5 stores 0, not -3.
			currentHealth = Mathf.Max(0, value); 
		}
	}

	[HideInInspector]
	public Transform sprite; //Gameobject do sprite

	[HideInInspector]
	public Transform shadowSprite;

	private Point previousTile;

	[HideInInspector]
	public SimpleAnimatorController animator;

	[HideInInspector]
	public CameraShake cameraShake; //Componente câmera real

	[HideInInspector]
	public UIBossHealthBar uiBossHealthBar; //Componente da barra de vida do boss

	[HideInInspector]
	public bool HasChangedTile;

	[HideInInspector]
	public float playerDistance;

	public enum MovementType {
		None,
		Directional,
		Target
	}

	/// <summary>
	/// The names the states compare Movement with: an enemy with no step or path under way is
	/// both Idle and Stop.
	/// </summary>
	public static class MovementState {
		public const MovementType Idle = MovementType.None;
		public const MovementType Stop = MovementType.None;
	}

    public Enemy.MovementType Movement {
		get;
		private set;
	}

    public Point MovementDirection {
		get;
		private set;
	}

    private Vector3 movementTileOffset = new Vector3();

    private Vector3 movementTargetOffset = new Vector3();

    public float MovementSpeed {
		get;
		private set;
	}

    public Axis MovementAxis {
		get;
		private set;
	}

    private float movementAxisDirection;

    private float movementAxisTarget;

    private string   movementAnimation;

	private AStar<Point> movementAStar;

    public List<Point> MovementPath {
		get;
		private set;
	}

	private List<Point> movementPathToTarget;

	[HeaderAttribute("Animation Settings")]
	public bool shouldFlipWhenWalking = true; 

	public bool shadowShouldFlip = true;

	[HideInInspector]
	protected bool isAlive = true;

	protected bool itIsBoss;

	public bool ItIsBoss {
		get {
			return itIsBoss;
		}
	}

    protected bool itRegisters = true;

	public bool ItIsGhost {
		get;
		internal set;
	}

	protected abstract void OnBulletHit(List<GameObject> message_data);

	private static List<Enemy> enemyTable;

	public static int Count {
		get { 
			return (enemyTable == null ? 0 : enemyTable.Count); 
		}
	}

	/// <summary>
	/// Returns the first enemy found on the tile. FindEnemies returns all of them, or an empty
	/// list.
	/// </summary>
	public static Enemy FindEnemy(Point tile) {
		if (enemyTable != null) {
			foreach (Enemy enemy in enemyTable) {
				if (enemy.Tile == tile) {
					return enemy;
				}
			}
		}
		return null;
	}

	public static List<Enemy> FindEnemies(Point tile) {
		List<Enemy> found_enemies = new List<Enemy>();
		if (enemyTable != null) {
			foreach (Enemy enemy in enemyTable) {
				if (enemy.Tile == tile) {
					found_enemies.Add(enemy);
				}
			}
		}
		return found_enemies;
	}

	protected override void Awake() {
		base.Awake();

		// Set initial time until the next hit can be dealt
		currentTimeToNextHit = this.timeBetweenHits;

		// Sprite, shadow and animator are looked up only when a child has a SpriteRenderer.
		// Enemies without one keep them null.
		if (this.GetComponentInChildren<SpriteRenderer>() != null) {
			this.sprite = GetChildByName(this.transform, "Sprite");
			this.shadowSprite = GetChildByName(this.transform, "Shadow");
			this.animator = this.GetComponentInChildren<SimpleAnimatorController>();
			this.currentAnimationState = "Idle";
		}
			
		// Enemies that don't have health will not try to get the UI components
		this.healthPanel = this.GetComponentInChildren<Canvas>();
		if (this.healthPanel != null) {
			this.healthPanel.enabled = false;
			// One slot per point of maxHealth.
			this.healthContainers = new GameObject[this.maxHealth];
		}

		this.currentHealth = this.maxHealth;
		this.UpdateHealthBar(this.currentHealth);

		// Setup initial values
		ResetTilesToWalk();
		this.MovementDirection = new Point(0, 0);

		this.cameraShake = LevelManager.Instance.CameraShake;

		// Subclasses that set itRegisters to false are not registered with the LevelManager.
		if ( this.itRegisters )
        {
            LevelManager.Instance.RegisterEnemy(this);
        }
	}

	public override void Initialize(Room room, Point tile) {
		base.Initialize(room, tile);
		GameManager.Instance.HandleGameEvent(GameEventType.ENEMY_INITIALIZED, new GameEventMessage(this.gameObject));
	}

	
	/// <summary>
	/// Only the two health values change. The boss bar and healthContainers keep their earlier
	/// sizes.
	/// </summary>
	public void OverrideMaxHealth(int value) {
		this.maxHealth = value;
		this.currentHealth = value;
	}

	protected override void Start() {
		base.Start();

		if (this.itIsBoss == true) {
			this.uiBossHealthBar = GameObject.FindObjectOfType<UIBossHealthBar>();
			this.uiBossHealthBar.Initialize(enemyColor, this.CurrentHealth, this.maxHealth);
		}

		this.Player = LevelManager.Instance.Player;

		// The table is static and shared by every enemy. Each enemy adds itself in Start and
		// removes itself in OnDestroy.
		if (enemyTable == null) {
			enemyTable = new List<Enemy>();
		}

		enemyTable.Add(this);
	}

	protected virtual void Update() {
		if (this.Player != null) {
			this.playerDistance = Vector3.Distance(this.transform.position, this.Player.transform.position);

			// Check for collision with the player
			if (playerDistance < this.playerCollisionDistance && this.hasDamagedPlayer == false) {
				damagePlayer();
			}
		}

		// Update the timer between hits and check if we can hit
		// the player again
		if (this.hasDamagedPlayer == true) {
			this.currentTimeToNextHit -= Time.deltaTime;

			// Once a hit has landed, hasDamagedPlayer blocks further contact damage until
			// timeBetweenHits has run out. The timer is then refilled.
			if (this.currentTimeToNextHit <= 0) {
				this.currentTimeToNextHit = this.timeBetweenHits;
				this.hasDamagedPlayer = false;
			}
		}

		if (this.itIsBoss == true && this.ItHasUpdatedTile == true) {
			LevelManager.Instance.OnTileEvent(TileEventType.BOSS_MOVE_TILE, this);
		}

		if (this.Movement == MovementType.None) {

			// Neighbours are read through GetTileType with the same flag on all four calls.
			TileType[] neighbour_tiles = new TileType[] {
				GetTileType(this.Tile + Point.DIRECTION_UP, true),
				GetTileType(this.Tile + Point.DIRECTION_RIGHT, true),
				GetTileType(this.Tile + Point.DIRECTION_DOWN, true),
				GetTileType(this.Tile + Point.DIRECTION_LEFT, true)
			};

			int number_of_bombs = 0;
			int movable_tiles = 0;
			foreach(TileType tile_type in neighbour_tiles){
				if(tile_type == TileType.BOMB){
					number_of_bombs++;
				}
				// BOMB falls into the default case of IsTraversable, so a bomb tile never counts
				// as movable.
				if(IsTraversable(tile_type, false)){
					movable_tiles ++;
				}
			}

			// The event fires only when no neighbour is traversable and at least two neighbours
			// hold bombs.
			if(movable_tiles == 0 && 1 < number_of_bombs)
				new EnemyEvent(this).Dispatch();

			// An idle enemy returns here, so neither the tile counter nor the snap-back below runs
			// for it.
			return;
		}

		if (IsTraversable(Tile, false, false, false) == true) {
			UpdateMovement();

	        // tilesToWalk drops by one each time the enemy enters a new tile, not on every frame.
	        if (this.previousTile != this.Tile) {
	            this.previousTile = this.Tile;
				this.tilesToWalk--;
	        }
		}
		else {
			// We are standing on a tile we can't traverse, so move back to the one before and stop movement
			Point previous_tile = Tile - this.MovementDirection;
			
			// The enemy is put back at the centre of the previous tile with height 0, but only if
			// that tile is traversable. Movement stops either way.
			if (IsTraversable(previous_tile, false, false, false) == true) {
				this.transform.position = new Vector3(previous_tile.x, 0, previous_tile.y);
			}
			this.Movement = MovementType.None;
		}
	}

	protected override void OnDestroy() {
		// onDispose runs here only for a dead enemy that DieRoutine has not already disposed.
		if (this.isAlive == false && ItIsDisposed == false) {
			onDispose.Invoke(this);
		}
		base.OnDestroy();
		// An enemy destroyed with its room before it ever started (the table is made in Start) is in no table.
		if (enemyTable != null) {
			enemyTable.Remove(this);
		}
	}

	public override bool GetDamage(IWeapon weapon) {
		bool were_damaged = false;
		if (weapon.Chain == null) {
			// Apply full weapon damage
			were_damaged = GetDamage(weapon.Owner, weapon.Damage, weapon);
		}
		else if (weapon.Chain.HasNotHitMe(this) == true) {
			// Apply weapon damage
			if (GetDamage(weapon.Owner, weapon.Damage, weapon) == true) {
				// Add this enemy to the chain
				weapon.Chain.AddHit(this, weapon);
				were_damaged = true;
			}
		}

		// were_damaged together with isAlive false can only mean this hit was the lethal one,
		// because hits on an already dead enemy return false.
		if (were_damaged == true && this.isAlive == false 
				&& weapon.WeaponType != WeaponType.None && weapon.Owner is Player) {
			new WeaponEvent(GameEventType.WEAPON_KILL, weapon).Dispatch();
		}

		return were_damaged;
	}

	public override bool GetDamage(TileBehaviour inflictor, int damage, IWeapon weapon = null) {
		this.CurrentHealth -= damage;

		// The isAlive check stops a second lethal hit from running Die again or awarding XP twice.
		// Once dead, health stays 0, so later hits fall through and return false.
		if (this.CurrentHealth == 0 && isAlive == true) {
			Player player = inflictor as Player;
			
			Die();
			// XP and the kill event need a Player as inflictor, a non-ghost enemy and an enemyType
			// other than None. Die has already run by this point.
			if(player != null && !ItIsGhost
				&& this.enemyType != EnemyType.None )
			{
				player.Data.IncreaseValue(PropertyType.XP, AdventureData.Instance.ApplyXpBonus(xpDrop));
				new EnemyEvent(this, inflictor, weapon).Dispatch();
			}
			
			return true;
		} 
		else if (0 < damage && isAlive == true) {
			// We've taken damage but aren't dead

			cameraShake.Shake(0.15f);
			this.UpdateHealthBar(this.CurrentHealth);
			SendMessage("HealthChangedFeedback", SendMessageOptions.DontRequireReceiver);
			StartCoroutine(Blink());
			if (this.itIsBoss == true && this.uiBossHealthBar != null) {
				this.uiBossHealthBar.SetProgress(CurrentHealth, maxHealth);
			}

			return true;
		}
		return false;
	}

	public void ResetTilesToWalk() {
		// The integer Random.Range excludes the maximum: min 2 and max 5 give 2, 3 or 4. Equal
		// values always give min.
		this.tilesToWalk = Random.Range(this.minTilesToWalk, this.maxTilesToWalk);
	}

	public void ChangeAnimationState(string animation) {
		// The animator is fetched lazily, and this throws when no child has a
		// SimpleAnimatorController.
		if (this.animator == null) {
			this.animator = this.GetComponentInChildren<SimpleAnimatorController>();
			if (this.animator == null) {
				throw new System.NotSupportedException("No animator component attached");
			}
		}
		this.animator.Play(this.enemyName + animation, 0, float.NegativeInfinity);
	}

    public virtual void ChangeAnimationState(string animation, Point direction)
    {
        Vector3 old_scale;
        Vector3 old_shadow_scale;

        // The suffix is Side for any horizontal component, otherwise Down for negative y and Up
        // for the rest. The full clip name becomes enemyName + animation + suffix.
        if (direction.x != 0) { 
			animation += "Side";
		} else {
			animation += (direction.y < 0 ? "Down" : "Up");
		}

        old_scale = this.sprite.localScale;
        if (this.shadowSprite != null)
            old_shadow_scale = this.shadowSprite.localScale;
        else
            old_shadow_scale = new Vector3(1, 0, 0);

        if (this.shouldFlipWhenWalking == true) {
			// Mathf.Sign(0) is 1, so vertical moves always reset the sprite to a positive x scale.
			old_scale.x = Mathf.Abs(old_scale.x) * Mathf.Sign(direction.x);
			this.sprite.localScale = old_scale;
			if (this.shadowSprite != null && this.shadowShouldFlip == true){
                // The shadow takes its magnitude from the sprite's scale, not from its own.
                old_shadow_scale.x = Mathf.Abs(old_scale.x) * Mathf.Sign(direction.x);
                this.shadowSprite.localScale = old_shadow_scale;
			}
        }
        this.ChangeAnimationState(animation);
    }

	/// <summary>
	/// Determines if the given target is directly visible from the enemy's position 
	/// within the given view range.
	/// </summary>
	/// <param name="target"></param>
	/// <returns></returns>
	public bool IsVisible(Point target, int view_range) {
		if (this.Tile.x == target.x) {
			// This overload includes the range limit: with range 3, a target 3 tiles away counts.
			// The directional overloads and IsOnSameLane use < and exclude it.
			if (Mathf.Abs(target.y - this.Tile.y) <= view_range) {
				return IsPathTraversable(this.Tile, target, false);
			}
			return false;
		}
		else if (this.Tile.y == target.y) {
			if (Mathf.Abs(target.x - this.Tile.x) <= view_range) {
				return IsPathTraversable(this.Tile, target, false);
			}
			return false;
		}
		return false;
	}

	public bool IsVisible(Point target, Point direction, int view_range) {
		if (direction.x != 0 && this.Tile.y == target.y) {
			if (Mathf.Abs(target.x - this.Tile.x) < view_range) {
				return Mathf.Sign(target.x - this.Tile.x) == Mathf.Sign(direction.x) 
					&& IsPathTraversable(this.Tile, target, false); 
			}
		}
		else if (direction.y != 0 && this.Tile.x == target.x) {
			if (Mathf.Abs(target.y - this.Tile.y) < view_range) {
				return Mathf.Sign(target.y - this.Tile.y) == Mathf.Sign(direction.y)
						&& IsPathTraversable(this.Tile, target, false);
			}
		}
		return false;
	}

	/// <summary>
	/// Determines if the given target is on the same row or column as the enemy
	/// within the given view range.
	/// </summary>
	/// <param name="target"></param>
	/// <returns></returns>
	public bool IsOnSameLane(Point target, int view_range) {
		if (this.Tile.y == target.y) {
			if (Mathf.Abs(target.x - this.Tile.x) < view_range) {
				return true;
			}
		}
		else if (this.Tile.x == target.x) {
			if (Mathf.Abs(target.y - this.Tile.y) < view_range) {
				return true;
			}
		}
		return false;
	}

	public bool IsOnSameLane(Point target, Point direction, int view_range) {
		if (direction.x != 0 && this.Tile.y == target.y) {
			if (Mathf.Abs(target.x - this.Tile.x) < view_range) {
				return Mathf.Sign(target.x - this.Tile.x) == Mathf.Sign(direction.x);
			}
		}
		else if (direction.y != 0 && this.Tile.x == target.x) {
			if (Mathf.Abs(target.y - this.Tile.y) < view_range) {
				return Mathf.Sign(target.y - this.Tile.y) == Mathf.Sign(direction.y);
			}
		}
		return false;
	}

	public IEnumerator Blink() {
		float blink_duration = 0.5f;
		Renderer[] renderer_table = base.GetComponentsInChildren<Renderer>();
		// Three pulses of 0.5 s each go from white to red and back, following sin over half a
		// period, about 1.5 s in all. Clamping blink_time ends each pulse exactly at white.
		for (int blink = 0; blink < 3; blink++) {
			float blink_time = 0.0f;

			while (blink_time < blink_duration) {
				yield return 0;
				blink_time = Mathf.Min(blink_duration, blink_time + Time.deltaTime);
				Color color = Color.Lerp(Color.white, Color.red, Mathf.Sin(Mathf.PI * (blink_time / blink_duration)));
                for (int i = 0; i < renderer_table.Length; i++)
                {
                    // Renderers destroyed during the blink are skipped.
                    if (renderer_table[i])
                    {
                        renderer_table[i].material.color = color;
                    }
                }
            }
		}
	}

	IEnumerator ShowHealth() {
		this.healthPanel.enabled = true;

		// The panel stays visible for 3 seconds of game time.
		float time_to_disable = 3f;
		float current_time_to_disable = 0f;
		
		while (current_time_to_disable < time_to_disable) {
			current_time_to_disable += Time.deltaTime;
			yield return 0;
		}
		
		this.healthPanel.enabled = false;
	}

	void ClearHealthBar() {
		for (int i = 0; i < healthContainers.Length; i++) {
			if (healthContainers[i] != null) {
				Destroy(healthContainers[i]);
			}
		}
	}

	void UpdateHealthBar(int enemy_health) {
	}

	void CheckForOwnDeath() {
		// Unlike GetDamage, this checks for <= 0 and goes through DeathSequence, which subclasses
		// can override.
		if (this.currentHealth <= 0) {
			DeathSequence();
		}
	}

	/// <summary>
	/// What the enemy should do when it's hit by something 
	/// This method should be overwriten by the specific Enemy Bosses.
	/// </summary>
	public virtual void DeathSequence() {
		Die();
	}

	#region Death
	// Enemy state should include a death state
	public virtual void Die() {
		IStateContext state = GetComponent<IStateContext>();
		if (state != null) {
			state.Dispose();
		}

		this.isAlive = false;
		this.Movement = MovementType.None;
		this.MovementAxis = Axis.NONE;
		// A collision distance of zero means Update's distance < 0 test can never pass, so a dying
		// enemy deals no more contact damage.
		this.playerCollisionDistance = 0.0f;

		this.SendMessage("DyingSpecificBehavior", SendMessageOptions.DontRequireReceiver);

		// The death sound is parsed from enemyName, so an AudioTrigger member named like enemyName
		// in upper case plus "_DEATH" must exist. Otherwise Enum.Parse throws and the rest of Die
		// never runs.
		AudioManager.Instance.Play((AudioTrigger)System.Enum.Parse(typeof(AudioTrigger), enemyName.ToUpper() + "_DEATH"));
		if (itIsBoss == true) {
			this.uiBossHealthBar.SetProgress(0f, this.maxHealth);
			AudioManager.Instance.Stop(AudioChannelID.Music);
			AudioManager.Instance.Play(AudioTrigger.BOSS_DEATH);
		}

		// Stopping all coroutines also ends a running Blink or ShowHealth, so DieRoutine is the
		// only coroutine left.
		this.StopAllCoroutines();
		this.StartCoroutine(DieRoutine());
	}

	protected virtual IEnumerator DieRoutine() {
		Item item_to_drop = null;

		if (this.animator.TryPlay(enemyName + "Die", 0, float.NegativeInfinity) == true) {
			if (ItIsGhost) {
				corpsePrefab = ghostCorpsePrefab;
			}
			// The corpse spawner is created and registered with the room before the death clip
			// plays, but it spawns only after the clip has finished. When TryPlay fails, no corpse
			// is made at all.
			SpawnSingle corpse_spawner = (corpsePrefab != null)
				? new SpawnSingle(SpawnableType.STATIC_OBJECT, Tile)
				: null;
            if (corpse_spawner != null)
            {
                corpse_spawner.Initialize(Room, corpsePrefab);
                Room.AddDetailSpawner(corpse_spawner);
            }
			if (!ItIsGhost && dropList != null) {
				// Updating the rarity table and picking the item each take their own frame.
				yield return null;
				dropList.UpdateItemRarityTable(Player.Data);
				yield return null;
				ItemManager.Instance.TryGetItemFromList(Player.Data, dropList, out item_to_drop);
				yield return null;
			}

			yield return new WaitForSeconds(animator.CurrentAnimationClip.length);
			if(corpse_spawner != null){
                corpse_spawner.Spawn(Room,null);
                yield return null;
            }
		}
		else if (!ItIsGhost && dropList != null) {
			yield return null;
			dropList.UpdateItemRarityTable(Player.Data);
			yield return null;
			ItemManager.Instance.TryGetItemFromList(Player.Data, dropList, out item_to_drop);
			yield return null;
		}

		SpawnDrops(item_to_drop);

		// BOSS_DEFEATED is sent before ENEMY_DISPOSE, and Dispose runs last.
		if(this.itIsBoss)
			GameManager.Instance.HandleGameEvent(GameEventType.BOSS_DEFEATED, new GameEventMessage(this.gameObject,GameEventMessage.SenderComponentType.Enemy));
        GameManager.Instance.HandleGameEvent(GameEventType.ENEMY_DISPOSE, new GameEventMessage(this.gameObject));
        Dispose();
    }
	#endregion

	#region Movement

	public bool MoveInDirection(Point direction, float speed, string animation = null) {
		if (MoveInDirection(direction) == true) {
			this.Movement = MovementType.Directional;
			this.MovementDirection = direction;
			this.MovementSpeed = speed;
			this.movementAnimation = animation;

			if (this.movementAnimation != null) {
				ChangeAnimationState(this.movementAnimation, this.MovementDirection);
			}
			return true;
		}
		return false;
	}

	public bool MoveToTile(Point target, float speed, string animation = null) {
		List<Point> path;
		if (TryGetPath(target, out path)) {
			return MoveOnPath(path, speed, animation);
		}
		return false;
	}

	public bool MoveOnPath(List<Point> path, float speed, string animation = null) {
		// The path must start on the enemy's own tile and hold at least two points, since path[1]
		// is read.
		if (this.Tile == path[0] && IsTraversable(Tile, false, false, false)) {
			Point direction_to_next_tile = path[1] - Tile;
			Axis current_axis = GetAxisFromPosition(this.transform.position);
			Axis next_axis = GetAxisFromDirection(direction_to_next_tile);

			// If already on the first block, remove it
			if (current_axis == Axis.NONE || next_axis == current_axis) {
				path.RemoveAt(0);
			}

			if (MoveToNextTileOnPath(path) == false) {
				return false;
			}

			this.Movement = MovementType.Target;

			this.MovementSpeed = speed;
			this.movementPathToTarget = path;
			this.movementAnimation = animation;

			if (this.movementAnimation != null) {
				ChangeAnimationState(this.movementAnimation, this.MovementDirection);
			}
			return true;
		}

		this.Movement = MovementType.None;
		return false;
	}

	public void StopMovement() {
		this.Movement = MovementType.None;
	}

	public Point[] GetPossibleDirections(Point position) {
		List<Point> directions = new List<Point>();

		// Only directions on the current movement axis are offered, unless the enemy is centred on
		// a tile.
		if (this.MovementAxis == Axis.HORIZONTAL || this.MovementAxis == Axis.NONE) {
			if (IsTraversable(position.x - 1, position.y, false, false, false)) {
				directions.Add(new Point(-1, 0));
			}
			if (IsTraversable(position.x + 1, position.y, false, false, false)) {
				directions.Add(new Point(1, 0));
			}
		}

		if (this.MovementAxis == Axis.VERTICAL || this.MovementAxis == Axis.NONE) {
			if (IsTraversable(position.x, position.y - 1, false, false, false)) {
				directions.Add(new Point(0, -1));
			}
			if (IsTraversable(position.x, position.y + 1, false, false, false)) {
				directions.Add(new Point(0, 1));
			}
		}

		return directions.ToArray();
	}

	public bool CanMoveToTile(Point target) {
		List<Point> path;
		return TryGetPath(target, out path);
	}

	private bool MoveOnAxis(Axis axis, float current, float target) {
		// Movement is restricted to one axis at a time, so a step on the other axis is refused
		// until the current step ends and the axis is reset to NONE.
		if (axis == this.MovementAxis || this.MovementAxis == Axis.NONE) {
			this.MovementAxis = axis;
			this.movementAxisTarget = target;
			if (target < current) {
				this.movementAxisDirection = -1;
			} else {
				this.movementAxisDirection = 1;
			}
			return true;
		}
		return false;
	}

	private bool MoveInDirection(Point direction) {
		if (IsTraversable(Tile + direction, false, false, false)) {
			switch (GetAxisFromDirection(direction)) {
			case Axis.HORIZONTAL:
				return MoveOnAxis(Axis.HORIZONTAL, this.transform.position.x, Tile.x + direction.x);			
			case Axis.VERTICAL:
				return MoveOnAxis(Axis.VERTICAL, this.transform.position.z, Tile.y + direction.y);
			}
		}
		return false;
	}

	private bool MoveToNextTileOnPath(List<Point> path) {
		Point next = path[0];
		if (IsTraversable(next, false, false, false)) {
			Point direction = GetDirectionToTile(next);

			switch (GetAxisFromDirection(direction)) {
			case Axis.HORIZONTAL:
				if (MoveOnAxis(Axis.HORIZONTAL, this.transform.position.x, next.x) == false)
					return false;
				break;
			case Axis.VERTICAL:
				if (MoveOnAxis(Axis.VERTICAL, this.transform.position.z, next.y) == false)
					return false;
				break;
			}

			this.MovementDirection = direction;

			if (this.movementAnimation != null) {
				ChangeAnimationState(this.movementAnimation, this.MovementDirection);
			}
			return true;
		}
		return false;
	}

    private void SetMovementDirection(Point direction) {
        
	}

	private void UpdateMovement() {

		if (this.Movement == MovementType.None || this.MovementAxis == Axis.NONE) {
			return;
		}
		Vector3 position = this.transform.position;

		float movement_delta = movementAxisDirection * Time.deltaTime * MovementSpeed;

		switch (this.MovementAxis) {
		case Axis.HORIZONTAL:
			if (movementAxisDirection < 0) {
				// Min/Max clamp the step to the target so it never overshoots. That also makes the
				// exact equality test below reliable.
				position.x = Mathf.Max(movementAxisTarget, position.x + movement_delta);
			}
			else {
				position.x = Mathf.Min(movementAxisTarget, position.x + movement_delta);
			}	
			this.transform.position = position;
			if (position.x != movementAxisTarget) {
				return;
			}
			break;
		case Axis.VERTICAL:
			if (movementAxisDirection < 0) {
				position.z = Mathf.Max(movementAxisTarget, position.z + movement_delta);
			}
			else {
				position.z = Mathf.Min(movementAxisTarget, position.z + movement_delta);
			}
			this.transform.position = position;
			if (position.z != movementAxisTarget) {
				return;
			}
			break;
		default:
			return;
		}
		// The step is done, so the axis is freed and the next step can start on either axis.
		this.MovementAxis = Axis.NONE;

		switch (this.Movement) {
		case MovementType.Directional:
			if (MoveInDirection(this.MovementDirection)) {
				return;
			}
			break;
		case MovementType.Target:
			// The head is dropped only when more entries follow, so reaching the last point of the
			// path stops the movement.
			if (Tile == this.movementPathToTarget[0] && 1 < this.movementPathToTarget.Count) {
				this.movementPathToTarget.RemoveAt(0);
				if (MoveToNextTileOnPath(this.movementPathToTarget)) {
					return;
				}
			}
			break;  
		default:
			break;
		}

		this.Movement = MovementType.None;
	}

	private bool TryGetPath(Point target, out List<Point> path) {
		// Pathfinding fails whenever the enemy's own tile is not traversable.
		if (IsTraversable(Tile, false, false, false)) {
			AStar<Point> a_star = new AStar<Point>();
	        // The Manhattan distance matches the four-way neighbours below, so the heuristic never
	        // overestimates. Neighbours do not allow water, hazards or destructibles.
	        path = a_star.FindPath(Tile, target, AStarGetNeighbours, AStarGetManhattanDistance);
			if (path != null && 0 < path.Count) {
				return true;
			}
		}
		path = null;
		return false;
	}

	private List<Point> AStarGetNeighbours(Point node) {
        Point up = new Point(node.x,node.y + 1);
		Point right = new Point(node.x + 1,node.y);
        Point down = new Point(node.x,node.y - 1);
		Point left = new Point(node.x -1,node.y);
		List<Point> returnList = new List<Point>();

		if(IsTraversable(up, false, false, false))
            returnList.Add(up);
        if(IsTraversable(right, false, false, false))
            returnList.Add(right);
        if(IsTraversable(down, false, false, false))
            returnList.Add(down);
        if(IsTraversable(left, false, false, false))
            returnList.Add(left);
        return returnList;
	}

	private int AStarGetManhattanDistance(Point node, Point target) {
		return Mathf.Abs(target.x - node.x) + Mathf.Abs(target.y - node.y);
	}

	/// <summary>
	/// Gets the direction to go from the current tile to reach the desired tile.
	/// Because it may not be possible to directly step onto the specified tile by a single movement,
	/// the direction might be returned on the other axis.
	/// </summary>
	/// <returns>The direction to tile.</returns>
	/// <param name="tile">Tile.</param>
	private Point GetDirectionToTile(Point tile) {
		Point direction;
		// When the target is the current tile, the direction points from the off-centre position
		// back to the tile centre. For example, x = 3.6 on tile 3 gives (-1, 0).
		if (tile == Tile) {
			direction = new Point();
			if (transform.position.x < tile.x) {
				direction.x = 1;
			}
			else if (tile.x < transform.position.x) {
				direction.x = -1;
			}
			if (transform.position.z < tile.y) {
				direction.y = 1;
			}
			else if (tile.y < transform.position.z) {
				direction.y = -1;
			}
			return direction;
		}
		else {
			return tile - Tile;
		}
	}

	/// <summary>
	/// Gets the axis of movement from the given direction.
	/// A direction on the x axis represents movement on the horizontal,
	/// and y axis represents movement on the vertical. If both values are set
	/// the horizontal axis takes precedence. If neither value is set, no movement is registered.
	/// </summary>
	/// <returns>The axis from direction.</returns>
	/// <param name="direction">Direction.</param>
	private Axis GetAxisFromDirection(Point direction) {
		bool x = direction.x != 0;
		bool y = direction.y != 0;
		if (x || y) {
			// When both components are set, x takes precedence: (1, 1) gives HORIZONTAL.
			return x ? Axis.HORIZONTAL : Axis.VERTICAL;
		}
		return Axis.NONE; 
	}

	/// <summary>
	/// Gets the axis the enemy is moving on from a given position.
	/// </summary>
	/// <returns>The axis.</returns>
	/// <param name="position">Position.</param>
	private Axis GetAxisFromPosition(Vector3 position) {
		Vector3 rounded_position = new Vector3(
			Mathf.RoundToInt(position.x),
			position.y,
			Mathf.RoundToInt(position.z)
		);

		// A fractional coordinate means the enemy is between tiles on that axis. For example,
		// (3.4, 0, 5) is HORIZONTAL, and (3, 0, 5) is NONE.
		bool x = !Mathf.Approximately(position.x, rounded_position.x);
		bool y = !Mathf.Approximately(position.z, rounded_position.z);

		// A non-exclusive OR compares true if both x and y are different.
		// This isn't permitted in movement because it would mean the enemy
		// is moving on both axis simultaneously which is defined as impossible.
		if (x ^ y) {
			return x ? Axis.HORIZONTAL : Axis.VERTICAL;
		}
		// Being off-grid on both axes at once is treated as an invalid state and throws.
		if (x && y) {
			throw new System.NotSupportedException("Enemies should always be moving on a single axis");
		}
		return Axis.NONE; 
	}

	#endregion

	#region Tiles

	public bool IsTraversable(Point point, bool traverse_water, bool traverse_hazards = false, bool traverse_destructibles = false) {
		return IsTraversable(GetTileType(point, true), traverse_water, traverse_hazards, traverse_destructibles);
	}

	public bool IsTraversable(int x, int y, bool traverse_water, bool traverse_hazards = false, bool traverse_destructibles = false) {
		return IsTraversable(Room.GetTileType(x, y, true), traverse_water, traverse_hazards, traverse_destructibles);
	}

	private bool IsTraversable(TileType tile_type, bool traverse_water, bool traverse_hazards = false, bool traverse_destructibles = false) {
		switch (tile_type) {
		default:
			return false;
		// HAZARD tiles always pass. BLOCKED tiles pass only when traverse_water is set, and
		// BLOCKS_ENEMY only with traverse_hazards.
		case TileType.FLOOR:
		case TileType.ROOM_CONNECTION:
		case TileType.FLOOR_BRIDGE:
		case TileType.HAZARD:
		case TileType.PLAYER_SPAWN:
		case TileType.ENEMY:
			return true;
		case TileType.BLOCKED:
			return traverse_water;
		case TileType.DESTRUCTIBLE:
			return traverse_destructibles;
		case TileType.BLOCKS_ENEMY:
			return traverse_hazards;
		}
	}

	#endregion

	protected virtual void damagePlayer() {
        if (this.hasDamagedPlayer == false) {
			if (damageOnCollision > 0) {
				// The base damage occurs on collision
                this.Player.GetComponent<Player>().GetDamage(this, damageOnCollision);
			}
			else {
				// Send the action to the enemy and let them do alternative behaviour
                this.SendMessage("GetDamageAlternative", SendMessageOptions.DontRequireReceiver);
			}
			// The flag is set even when the alternative behaviour runs, so the cooldown applies to
			// both.
			this.hasDamagedPlayer = true;
		}
	}

	public Transform GetChildByName(Transform transform, string name) {
		Transform child;
		// Only direct children are searched, and the first one with a matching name wins.
		for (int i = 0; i < transform.childCount; i++) {
			child = transform.GetChild(i);
			if (child.name == name)
				return child;
		}
		return null;
	}

	// Returns the direction for direction for the enemy to walk in so it can reach the specified target tile
	public Point GetTileDirectionOnSameLane(Point target_tile) {
		Point direction = target_tile - this.Tile;

		// x takes precedence and the result is a unit step: target (5, 2) seen from (2, 2) gives
		// (1, 0).
		if (direction.x != 0) {
			float new_direction = Mathf.Sign(direction.x);
			direction = new Point((int)new_direction, 0);
		} else {
			float new_direction = Mathf.Sign(direction.y);
			direction = new Point(0, (int)new_direction);
		}
		return direction;
	}

	/// <summary>
	/// Checks if all tiles between given tiles are traversable
	/// </summary>
	/// <param name="from">From.</param>
	/// <param name="to">To.</param>
	public bool IsPathTraversable(Point from, Point to, bool traverse_water, bool traverse_hazards = false, bool traverse_destructibles = false) {
		// The XOR accepts only points that share exactly one coordinate, so diagonals and the same
		// tile return false.
		if (from.x == to.x ^ from.y == to.y) {
			Point tile = from;
			Point direction = (to - from);
			direction.Normalize();

			// The start tile is never checked, but the end tile is.
			while (tile != to) {
				tile += direction;
				if (IsTraversable(tile, traverse_water, traverse_hazards, traverse_destructibles) == false) {
					// Non-traversable tile
					return false;
				}
			}
			// Traversable path
			return true;
		}
		return false;
	}

	/// <summary>
	/// Resets the direction of the sprite render and shadow - call when enemy is about to die
	/// </summary>
	public void ResetAnimationOrientation() {

		// Both sprite and shadow get the sprite's scale with x made positive.
		Vector3 scale_of_sprite = this.sprite.transform.localScale;
        scale_of_sprite.x = Mathf.Abs(scale_of_sprite.x);

        if (this.shadowSprite != null)
        {
            this.shadowSprite.localScale = scale_of_sprite;
        }

        this.sprite.transform.localScale = scale_of_sprite;
	}

	/// <summary>
	/// Moves the enemy to a random adjacent tile.
	/// </summary>
	/// <returns>Whether there was a direction to move in.</returns>
	public bool RoamRandomly(string animation_name) {
		List<Point> directions = new List<Point>( this.GetPossibleDirections(new Point(transform.position)) );
		Point direction = new Point(0, 0);

		if (directions.Count == 0) {
			return false;
		} else if (directions.Count == 1) {
			direction = directions[0];
		}
		else if (Random.Range(0, 100) < (100 - chanceOfWalkingStraight)) {
			// At least two directions exist here, so one is still left after the reverse direction
			// is removed.
			directions.Remove(GetOppositeDirection(MovementDirection));
			direction = directions[Random.Range(0, directions.Count)];
			if (direction == new Point(0, 0)) {
				direction = MovementDirection;
			}
		}
		Roam(direction, animation_name);
		return true;
	}

	public Point GetOppositeDirection(Point current_direction) {
		// Only the x component is negated when it is non-zero, and a zero direction comes back
		// unchanged.
		if (current_direction.x != 0) {
			current_direction.x *= -1;
		} else if (current_direction.y != 0) {
			current_direction.y *= -1;
		}
		return current_direction;
	}

	private void Roam(Point direction, string animation_name) {
		this.MoveToTile(this.Tile + direction, speed, animation_name);
	}

	public bool SeesBombInMovementDirection() {
		foreach (Bomb bomb in Bomb.BombTable) {
			if (bomb.HasDetonated == true) {
				continue;
			}
		
			Point direction = bomb.Tile - Tile;
			direction.Normalize();
			// Visibility is tested up to the tile before the bomb, because IsPathTraversable also
			// checks the end tile and a BOMB tile is never traversable.
			if (MovementDirection == direction && IsVisible(bomb.Tile - MovementDirection, MovementDirection, this.viewRange)) {
				return true;
			}
		}
		return false;
	}

	public bool SeesBomb(out Point direction) {
		direction = new Point(0,0);
		foreach (Bomb bomb in Bomb.BombTable) {
			if (bomb.HasDetonated == true) {
				continue;
			}
			
			direction = bomb.Tile - Tile;
			direction.Normalize();
			if (IsOnSameLane(bomb.Tile, this.viewRange) && IsVisible(bomb.Tile - direction, direction, this.viewRange)) {
				return true;
			}
		}
		return false;
	}
	
	public bool CheckIfShouldAlign(Point direction) {
		return false;
	}

	public virtual bool CanStopFlame() {
		return false;
	}

	public Item PickDrops() {
		// Ghosts and enemies without a drop list do not drop items
		if (ItIsGhost || dropList == null) {
			return null;
		}
		Item item;
		if (ItemManager.Instance.TryGetItemFromList(Player.Data, dropList, out item)) {
			return (item);
		}
		return null;
	}

	public void SpawnDrops(Item item) {
		if (item == null) {
			return;
		}

		switch (item.itemType.Value) {
		case ItemType.GOLD:
			// The amount comes from goldDrop with the adventure bonus applied, not from the item.
			GoldSpawner gold_spawner = new GoldSpawner(AdventureData.Instance.ApplyGoldBonus(this.goldDrop), this.Tile);
			gold_spawner.Initialize(Room);
			gold_spawner.Spawn(Room, null);
			this.Room.AddSpawner(gold_spawner);
			break;
		case ItemType.MANA:
			// Mana is picked from manaDrop, whose range is inclusive.
			ManaSpawner mana_spawner = new ManaSpawner(this.manaDrop.PickRandomValueInRange(), this.Tile);
			mana_spawner.Initialize(Room);
			mana_spawner.Spawn(Room, null);
			this.Room.AddSpawner(mana_spawner);
			break;
		default:
			PickupSpawner item_spawner = new PickupSpawner(item, this.Tile);
			item_spawner.Initialize(Room);
			item_spawner.Spawn(Room, null);
			this.Room.AddSpawner(item_spawner);
			break;
		}
	}

    protected virtual void SpawnBossDrops(Point tile) {
		// Only non-ghost bosses drop the silver key.
		if (itIsBoss && !ItIsGhost) {
			PickupSpawner spawner = new PickupSpawner(ItemType.SILVER_KEY, tile);
			spawner.Initialize(Room);
			spawner.Spawn(Room, null);
			Room.AddSpawner(spawner);
		}
	}

	public void ClearFirePatch(Point tile){
		foreach (FirePatch fire in GameObject.FindObjectsOfType<FirePatch>()){
			if(fire.Tile == tile && fire.enemyName == "FirePatch"){
				// The tile is reset to FLOOR before the fire patch takes its one point of damage.
				LevelManager.Instance.CurrentRoom.TileTable[fire.tileIndex] = TileType.FLOOR;
				fire.GetDamage(this, 1);
			}	
		}
	}

	public bool isLineOfSightClear(Point target){
        // With every flag set, BLOCKED, DESTRUCTIBLE and BLOCKS_ENEMY tiles all count as clear.
        return IsPathTraversable(this.Tile, target, true, true, true);
	}

}
