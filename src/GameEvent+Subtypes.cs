/*
 * Defines the concrete game events. Each constructor stores typed data on read-only properties,
 * records name/value fields through AddField, and overrides SetPlatformFlags to say which
 * platforms treat it as a platform event. The base constructor calls SetPlatformFlags before the
 * subclass body runs. So overrides that need subclass data either use only the event type or, as
 * PropertyEvent does, call it again once that data is set. TryCastTo on the base lets a handler
 * recover the concrete class.
 */
using System;
using UnityEngine;

// ========================================================================== 
public class AchievementEvent : GameEvent
{
	public AchievementEvent(AchievementId achievement_id) : base(GameEventType.ACHIEVEMENT_UNLOCKED)
	{
		AchievementId = achievement_id;
		AddField(new GameEventField("AchievementId", achievement_id.ToString()));
	}
	
	public AchievementId AchievementId
	{
		get;
		private set;
	}
	
	protected override void SetPlatformFlags(GameEventType game_event_type)
	{
		switch (game_event_type)
		{
			// Achievement unlocks are platform events on both Steam and XboxOne.
			case GameEventType.ACHIEVEMENT_UNLOCKED:
			platformFlags = GameEventPlatform.Steam | GameEventPlatform.XboxOne;
			break;
		}
	}
}

// ==========================================================================
public class ChainEvent : GameEvent
{
	/// <summary>
	/// Carries the chain only; with no fields and no override, its flags come from the base.
	/// </summary>
	public ChainEvent(Chain chain) : base(GameEventType.CHAIN)
	{
		Chain = chain;
	}
	
	public Chain Chain
	{
		get;
		private set;
	}

}

// ==========================================================================
public class EnemyEvent : GameEvent
{
	/// <summary>
	/// The blocked constructor records the enemy but adds no fields.
	/// </summary>
	public EnemyEvent(Enemy enemy) : base(GameEventType.ENEMY_BLOCKED)
	{
		Enemy = enemy;
		EnemyType = enemy.enemyType;
		ItIsBoss = enemy.ItIsBoss;
	}

	/// <summary>
	/// The defeated constructor adds platform fields only after all properties are set, since
	/// AddFields reads EnemyType and WeaponType.
	/// </summary>
	public EnemyEvent(Enemy enemy, TileBehaviour inflictor, IWeapon weapon) : base(GameEventType.ENEMY_DEFEATED)
	{
		Enemy = enemy;
		EnemyType = enemy.enemyType;
		ItIsBoss = enemy.ItIsBoss;

		this.Inflictor = inflictor;
		this.Weapon = weapon;

		// A missing weapon is recorded as WeaponType.None.
		WeaponType = (weapon != null) ? weapon.WeaponType : WeaponType.None;

		AddFields();
	}

	public EnemyEvent(EnemyType enemy_type, WeaponType weapon_type = WeaponType.None) : base(GameEventType.ENEMY_DEFEATED)
	{
		EnemyType = enemy_type;
		WeaponType = weapon_type;
		
		// No Enemy instance is given, so boss status is derived from a fixed list of seven boss
		// types.
		switch (enemy_type)
		{
		case EnemyType.BossEvilGoat:
		case EnemyType.BossRanch:
		case EnemyType.BossGolddigger:
		case EnemyType.Boss2:
		case EnemyType.BossShaman:
		case EnemyType.BossBigBertha:
		case EnemyType.BossGunslinger:
			ItIsBoss = true;
			break;
		default:
			ItIsBoss = false;
			break;
		}
		
		AddFields();
	}
	
	public Enemy Enemy
	{
		get;
		private set;
	}
	
	public EnemyType EnemyType
	{
		get; 
		private set;
	}
		
	public bool ItIsBoss
	{
		get;
		private set;
	}
	
	public TileBehaviour Inflictor
	{
		get; 
		private set;
	}

	public IWeapon Weapon
	{
		get; 
		private set;
	}

	public WeaponType WeaponType
	{
		get; 
		private set;
	}

	protected override void SetPlatformFlags(GameEventType game_event_type)
	{
		// Uses Type rather than the argument; both hold the same value, because the base sets Type
		// before calling this.
		if (Type == GameEventType.ENEMY_DEFEATED)
		{
			platformFlags = GameEventPlatform.Steam | GameEventPlatform.XboxOne;
		}
	}
	
	private void AddFields()
	{
		// Fields depend on the platform chosen in GameEvent.Initialize; other platforms get none.
		switch (GameEvent.Platform)
		{
		case GameEventPlatform.XboxOne:
			AddXboxOneFields();
			break;
		case GameEventPlatform.Steam:
			AddSteamFields();
			break;
		}
	}

	private void AddXboxOneFields()
	{
		AddField( new GameEventField("EnemyType", EnemyType.ToString()) );
		AddField( new GameEventField("WeaponType", WeaponType.ToString()) );
	}

	private void AddSteamFields()
	{
		// Steam fields are counters of 1: every defeat adds ENEMY_DEFEATED, and Shotgun or Colt
		// kills also add ENEMY_DEFEATED_GUN.
		AddField(new GameEventField("ENEMY_DEFEATED", 1));

		switch (WeaponType)
		{
			case WeaponType.Shotgun:
			case WeaponType.Colt:
			AddField( new GameEventField("ENEMY_DEFEATED_GUN", 1) );
			break;
		}
	}
}
// ==========================================================================

public class ItemEvent : GameEvent
{
	public ItemEvent(Item item, GameEventType event_type) : base(event_type)
	{
		AddItemField(item);
	}

	/// <summary>
	/// Item-use events also record the spirit value, under the field name "Spririt".
	/// </summary>
	public ItemEvent(Item item, int spirit) : base(GameEventType.ITEM_USE)
	{
		AddItemField(item);

		Spirit = spirit;
		AddField( new GameEventField("Spririt", spirit) );
	}

	public Item Item
	{
		get;
		private set;
	}

	public int Spirit
	{
		get;
		private set;
	}

	private void AddItemField(Item item)
	{
		this.Item = item;
		AddField( new GameEventField("ItemType", item.itemType.ToString()) );
	}

	protected override void SetPlatformFlags(GameEventType game_event_type)
	{
		// Only ITEM_USE gets XboxOne flags; other item event types leave the flags at the field's
		// default.
		if (game_event_type == GameEventType.ITEM_USE)
		{
			platformFlags = GameEventPlatform.XboxOne;
		}
	}
}

// ==========================================================================
public class PlayerDeathEvent : GameEvent
{
	public PlayerDeathEvent(Enemy ememy, IWeapon weapon) : base(GameEventType.PLAYER_DEATH)
	{
	}
}

// ==========================================================================
public class PlayerEvt : GameEvent
{
	/// <summary>
	/// Stores the player, its Id, the inflictor and the weapon; adds no fields and keeps the base
	/// flags.
	/// </summary>
	public PlayerEvt(GameEventType game_event_type, Player player, TileBehaviour inflictor, IWeapon weapon) : base(game_event_type)
	{
		Player = player;
		PlayerId = player.Id;

		Inflictor = inflictor;
		Weapon = weapon;
		
	}
	
	public Player.ID PlayerId
	{
		get; 
		private set;
	}
	
	public TileBehaviour Inflictor
	{
		get; 
		private set;
	}
	
	public IWeapon Weapon
	{
		get; 
		private set;
	}

	public Player Player
	{
		get;
		private set;
	}
}

// ==========================================================================
public class PropertyEvent : GameEvent
{
	/// <summary>
	/// The event type comes from comparing the values: 3 to 5 gives PROPERTY_INCREASE with
	/// AbsoluteDifference 2, while 5 to 3 or equal values give PROPERTY_DECREASE.
	/// </summary>
	public PropertyEvent(PropertyType property_type, int before_value,  int after_value) : base((before_value < after_value) ? GameEventType.PROPERTY_INCREASE : GameEventType.PROPERTY_DECREASE )
	{
		PropertyType = property_type;
		// Reruns the override now that PropertyType is set, since the base constructor ran it
		// before.
		SetPlatformFlags(Type);
		
		Before = before_value;
		After = after_value;
		
		AbsoluteDifference = Mathf.Abs(after_value - before_value);
		
		AddFields();
	}
	
	public PropertyType PropertyType
	{
		get;
		private set;
	}	
	
	public int Before
	{
		get; 
		private set;
	}

	public int After
	{
		get;
		private set;
	}
	
	public int AbsoluteDifference
	{
		get;
		private set;
	}

	protected override void SetPlatformFlags(GameEventType game_event_type)
	{
		// Increases of bomb maximum, available bombs or flame count get no platform, and other
		// increases go to XboxOne. Decreases leave the flags as they are.
		if (game_event_type == GameEventType.PROPERTY_INCREASE)
		{
			switch (this.PropertyType)
			{
			case PropertyType.BOMB_MAXIMUM:
			case PropertyType.BOMB_AVAILABLE:
			case PropertyType.BOMB_FLAME_COUNT:
				platformFlags = GameEventPlatform.None;
				break;
			default:
				platformFlags = GameEventPlatform.XboxOne;
				break;
			}
		}
	}

	private void AddFields()
	{
		// Checks Application.platform directly, so fields are added only on the XboxOne runtime.
		switch (Application.platform)
		{
			case RuntimePlatform.XboxOne:
			AddField( new GameEventField("Property", this.PropertyType.ToString()) );
			AddField( new GameEventField("Value", this.AbsoluteDifference) );
			break;
		}
	}
}

// ==========================================================================
public class RichPresenceEvent : GameEvent
{
	public RichPresenceEvent(string rich_presence_string)
		: base(GameEventType.SET_RICH_PRESENCE_STRING)
	{
		RichPresenceString = rich_presence_string;
	}
	
	public RichPresenceEvent(LevelInfo level_info)
		: base(GameEventType.SET_RICH_PRESENCE_STRING)
	{
		// A null level info, or a chapter outside 1 to 4, logs a warning and leaves
		// RichPresenceString null.
		if (level_info == null)
		{
			Debug.LogWarning("Unable to set Rich Presence String: level_event.LevelInfo is null!");
		}
		else
		{
			switch (level_info.chapterNumber)
			{
			case 1:
				RichPresenceString = "RichStringRanch";
				break;
			case 2:
				RichPresenceString = "RichStringDesert";
				break;
			case 3:
				RichPresenceString = "RichStringForest";
				break;
			case 4:
				RichPresenceString = "RichStringMountain";
				break;
			default:
				Debug.LogWarning("Could not set Rich Presence String for level with chapter number: " + level_info.chapterNumber);
				break;
			}
		}
	}
	
	public string RichPresenceString
	{
		get; 
		private set;
	}
}

// ==========================================================================

/// <summary>
/// Run - A series of levels starting from a checkpoint which end in 
/// the player's death, vengeance, mercy or game over.
/// </summary>
public class RunEvent : GameEvent
{
	public enum EndType
	{
		None = 0,
		Vengeance,
		Mercy,
		GameOver
	}

	public RunEvent(EndType end, PlayerData player_data) : base(GameEventType.RUN_END)
	{
		End = end;
		PlayerData = player_data;

		// Vengeance and Mercy count as a completed run; None and GameOver do not.
		switch (end)
		{
			// Completed
			case RunEvent.EndType.Vengeance:
			case RunEvent.EndType.Mercy:
			AddField( new GameEventField("Completed", true) );
			break;
			
			// Not complete
			default:
			AddField( new GameEventField("Completed", false) );
			break;
		}
		
		// Every run event also records the end type by name.
		AddField( new GameEventField("EndType", end.ToString()) );
	}
	
	public RunEvent.EndType End
	{
		get;
		private set;
	}

	public PlayerData PlayerData
	{
		get;
		private set;
	}
	
	protected override void SetPlatformFlags(GameEventType game_event_type)
	{
		switch (game_event_type)
		{
			// Run ends are platform events on XboxOne only.
			case GameEventType.RUN_END:
			platformFlags = GameEventPlatform.XboxOne;
			break;
		}
	}
}

// ==========================================================================
public class WeaponEvent : GameEvent
{
	/// <summary>
	/// The optional name is passed on to the base, which falls back to the type's text when it is
	/// null or empty.
	/// </summary>
	public WeaponEvent(GameEventType game_event_type, IWeapon weapon, string name = null) : base(game_event_type, name)
	{
		this.weapon = weapon;
		AddField( new GameEventField("WeaponType", weapon.WeaponType.ToString()) );
	}

	public WeaponType WeaponType
	{
		// Read from the weapon on each access rather than stored.
		get 
		{ 
			return weapon.WeaponType; 
		}
	}

	private IWeapon weapon;
}
