/*
 * Declares a flag set of platforms and the list of game event kinds, grouped as game, level,
 * player, properties, managers, battle and powerups.
 */
using System;

/// <summary>
/// Each platform is its own bit, so values combine with bitwise OR; Steam plus Switch gives 0x05,
/// and None is 0.
/// </summary>
[Flags]
public enum GameEventPlatform: byte {
	None = 0,
	Steam = 0x01,
	XboxOne = 0x02,
	Switch = 0x04
}

public enum GameEventType {
	// Game
	GAME_START,
	GAME_RESTART,
	GAME_FINISHED,
	GAME_OVER,
	GAME_END,
	RUN_END,

	// Level
	LEVEL_INITIALIZED,
	LEVEL_START,
	ROOM_LOADED,
	ROOM_START,
	ROOM_CLEARED,
	ROOM_DESTRUCTIBLES_CLEARED,
	ROOM_EXIT,

	// Player
	PLAYER_SPAWN,
	PLAYER_RESPAWN,
	PLAYER_KILLED,
	PLAYER_GET_DAMAGE,
	PLAYER_DEATH,
	PLAYER_EXIT,
	ITEM_PICKUP,
	ITEM_USE,
	WEAPON_KILL,
	CHAIN,

	// Player Properties
	PROPERTY_INCREASE,
	PROPERTY_DECREASE,

	// Managers
	ACHIEVEMENT_UNLOCKED,

	// Battle
	BOSS_DEFEATED,
	ENEMY_INITIALIZED,
	ENEMY_BLOCKED,
	ENEMY_DEFEATED,
	ENEMY_DISPOSE,
	BATTLE_TIMER_START,
	BATTLE_TIMER_END,
	BATTLE_ROUND_FINISHED,
	BATTLE_ROUND_END,
	BATTLE_WON,
	BATTLE_REGISTER_SPAWNER,
	BATTLE_SPAWN_DESTRUCTIBLES,
	SET_RICH_PRESENCE_STRING,
	UPDATE_SHADOW_COLOR,

	//Powerups
	PLAYER_HIT,
	COUNTDOWN_FINISHED,
	ITEM_EQUIP,

	ROOM_CLOSED,
}
