public enum PropertyType {
	/// <summary>
	/// NONE is 0, the default; the others follow in order from BOMB_MAXIMUM at 1, so append new
	/// properties at the end.
	/// </summary>
	NONE = 0,

	// Bombs
	BOMB_MAXIMUM,
	BOMB_AVAILABLE,
	BOMB_FLAME_COUNT,
	BOMB_TIMER,

	// Special
	SPECIAL_COUNT, 				// old variable: special
	SPECIAL_COOLDOWN,
	SPECIAL_MANA_MAXIMUM, 		// somewhere stored as MAX_MANA
	SPECIAL_MANA, 				// old variable: mana
	GOLD,
	GOLD_BONUS,

	KEYS,

	HEALTH_MAXIMUM,
	HEALTH,

	SPEED,

	DAMAGE,

	SPECIAL_MANA_BONUS,
	
	GOLD_OFFSET,

	SCORE,

	XP,
	LEVEL,

	// Shop coupons
	PRICES_DISCOUNT_PERCENT,     // 0.00 - 1.00 - 2.00

	MANA_COST_REDUCTION,

	BULLET_AVOIDANCE, // iFrames after bullet hit
	FLAME_AVOIDANCE, // iFrames after flame hit

	BULLET_NUMBER,

	LUCK,

	SPECIAL_MANA_REGEN,
	SPECIAL_MANA_LOW,

	BULLET_PLAYER_DAMAGE,
	BULLET_ENEMY_DAMAGE,

	BULLET_PLAYER_SPEED,
	BULLET_ENEMY_SPEED,

	XP_BONUS,
	COMBO_BONUS,

	CHICKENS
}
