/*
 * Numbers levels one to eight, each name matching its int value, with none as zero.
 */
namespace CoreTaf.Game
{
    public enum LevelEnum : int
    {
        none = 0,
        level1 = 1,
        level2 = 2,
        level3 = 3,
        level4 = 4,
        level5 = 5,
        level6 = 6,
        level7 = 7,
        level8 = 8
    }
}
