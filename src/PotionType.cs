/*
 * Byte-backed potion effects, mostly in decrease/increase or up/down pairs, plus three clearing
 * effects.
 */
using UnityEngine;

public enum PotionType: byte {
    HEALTH_DECREASE,
    HEALTH_INCREASE,

    MAX_HEALTH_DECREASE,
    MAX_HEALTH_INCREASE,

    CLEAR_ENEMIES,
    CLEAR_DESTRUCTIBLES,
    CLEAR_ROOM,

    FLAME_UP,
    FLAME_DOWN,

    BOMB_UP,
    BOMB_DOWN,

    SPEED_UP,
    SPEED_DOWN,

    LUCK_UP,
    LUCK_DOWN
}
