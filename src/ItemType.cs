using UnityEngine;

/// <summary>
/// The underlying type is byte, so every value must fit in 0 to 255.
/// </summary>
public enum ItemType:byte {
    /// <summary>
    /// Values follow order from 0, and SAFE is currently 123. Plain items must stay below 200 or
    /// they share values with META_SPECIAL and later members, so append new items after SAFE.
    /// </summary>
    BOMB_UP,
    FLAME_UP,

    HEALTH_UP,
    HEALTH_RESTORE,

    GOLD,
    KEY,
    COLT,
    MOLOTOV,

    NITRO_BOMB, // Explosion range +
    CAMOUFLAGE, // Add camo effect
    ROLL,       // Roll
    JUMP,       // Jump

    BOMB,
    BOMB_AVAILABLE, // Available Bomb

// ADVENTURE ITEMS

    // Currency
    GOLD_COIN,
    GOLD_POUCH, 
    GOLD_INGOT,

    // Barrels
    BARREL,
    BARREL_EXPLOSIVE,
    BARREL_EXPLOSIVE_POWER,
    BARREL_EXPLOSIVE_NITRO,
    BARREL_EXPLOSIVE_POWER_NITRO,

    // Bombs
    BOMB_NITRO,			// Dynamite
    BOMB_POWER,			// Bullshot
    BOMB_NITRO_POWER,	// Hard hitter: Dynamite + Bullshot
    BOMB_NUCLEAR,		// Missile
    BOMB_SNAKE,			
    BOMB_SEEKER,		// RollingBomb
    BOMB_DETONATOR,		// Remote
    BOMB_TIMER, // Dynamite timedelay

    // Molotov
    MOLOTOV_NITRO,
    MOLOTOV_POWER,
    MOLOTOV_POWER_NITRO,

    // Miscs
    GOLD_BONUS,
    DETONATOR,
    SHOTGUN,
    TRAP,
    MAP,

    SHAMAN_CALL,

    // Shop items
    DISCOUNT_COUPON_SMALL,
    DISCOUNT_COUPON_MEDIUM,
    DISCOUNT_COUPON_LARGE,

    // Powerups
    SPECIAL_THUNDER_STRIKE,
    ELIXIR,
    SPIRIT_UP,
	SPECIAL_MEDKIT_SMALL,

    MANA,
    MANA_SMALL,
    MANA_MEDIUM,
    MANA_LARGE,

    MANA_BONUS,

    KNIFE, // Secret item

    SPEED_BOOST_SMALL,
    SPEED_BOOST_MEDIUM,

    SPECIAL_BOMB_NUCLEAR,

    BOMB_DOWN,
    FLAME_DOWN,

    BROOM,

//	NEW PASSIVE ITEMS
    MEMENTO,
    LOCKET,
    PERFUME,
    DOWSING_ROD,
    SPURS,
    PERFUME_TANK,
    AMMO_POUCH,

    MANA_REFILL,

    INVULNERABILITY,
    BATTLE_RESPAWN_INVULNERABILITY,
    SPIRIT_REGEN_UP,

    HEALTH_REFILL,
	SPECIAL_MOLOTOV,
	SPECIAL_SEEKER_BOMB,
	SPECIAL_BOMB_POWERNITRO,
	SPECIAL_MEDKIT_LARGE,
	SPECIAL_SPIRIT_REFILL,
	SPECIAL_NITRO_SEEKER_BOMB,
	SMALL_XP_UP,
	POTION,
	SPECIAL_THUNDER_STORM,
	SPIRIT_AMULET_BRONZE,
	SPIRIT_AMULET_GOLD,
	HEALTH_SPIRIT_REFILL,

	SYRINGE_HEALTH_TO_SPIRIT,
	SYRINGE_SPIRIT_TO_HEALTH,
	SPECIAL_TOMAHAWK,
	BULLET_VEST,
	FLAME_VEST,
	CLOVER,
	HORSESHOE,
	QUICKSHOOT,
	DOUBLE_SHOT,
	WIFEWILL,
	LUCK_UP,


	SPIRIT_REGEN_INTERVAL_UP,
	LEGACY_BULLETS,

	SPIRIT_BONE,

	DEAD_MAN_WALKING,
	SHORTER_BOMB_FUSE,
	LONGER_BOMB_FUSE,

	CANINE_REPELLANT,	//	Wolves and boars
	TRINITYS_FAVORITE,	//	Golden revolvers and shotguns

	GOLDEN_SAFE,

	KEYCHAIN,			//	Money attract
	FRESH_COFFEE,

	LEGENDARY_HAT,
	LEGENDARY_GUNS, 	//	Gold patina

	SHERIFF_STAR,		//	Sheriff star actual

	LARGE_POUCH, 		//	More gold
	GUN_POWDER,

	LOADOUT_GUN,
	LOADOUT_NUCLEAR,
	LOADOUT_MOONSHINE,
	LOADOUT_POWER_NITRO,
	LOADOUT_SEEKER,
	LOADOUT_BOMB_KICK,
	LOADOUT_DETONATOR,

	BOMB_KICK,
	BOMB_KICK_EXPLODE,

	BARREL_LID,
	LIGHTNING_ROD,
	LIGHT_BOOTS,

	HORSE_MEDICINE,
	POWER_DOWN,

	SAFE,
	ABILITY_GRAB,
	ABILITY_PUNCH,
	CHICKEN_COOP,
	COIN_COPPER_3,
	COIN_SILVER_5,
	COMPENSATION,
	CURSED_HORSESHOE,
	FEATHER_BLUE_3,
	FEATHER_BROWN_5,
	FEATHER_RED_3,
	GILDED_HORSESHOE,
	HEALTH_POUCH,
	POTION_SNAKE,
	SILVER_KEY,
	TIME_BREAD,
	TOMATO,

	// Special ItemType to be able to randomize the runtimespawner
    META_SPECIAL = 200,
    META_ABILITY,
    META_BOMB,

    /// <summary>
    /// NONE is 220, not 0, so default(ItemType) is BOMB_UP.
    /// </summary>
    NONE = 220,

    /// <summary>
    /// 249 plus six more members puts RANDOM at 255, the byte maximum; another member after it will
    /// not compile.
    /// </summary>
    RANDOM_BOMB_OR_SPECIAL = 249,
    RANDOM_BOMB,
    RANDOM_ABILITY,
    RANDOM_SPECIAL,
    RANDOM_EQUIPABLE,
    RANDOM_UPGRADE,
    RANDOM
}
