/*
 * Names battle modes and game types as int enums. The false argument makes using LastManStanding a
 * warning, not an error.
 */
using System;

namespace CoreTaf.Game
{
    public enum BattleMode : int
    {
        [Obsolete("Mode is DEPRECATED, since it takes only 2 players to fight to death", false)]
        LastManStanding,
        MostWanted,
        GoldRush,
        DeathMatch
    }

    public enum GameType : int
    {
        Adventure,
        Battle,
        QuickBattle,
        ClassicBattle
    }
}
