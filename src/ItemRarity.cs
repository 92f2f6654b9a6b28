/// <summary>
/// Rarity levels from COMMON (0) to EXTREMELY_RARE (4); NONE comes last as 5.
/// </summary>
public enum ItemRarity {

    COMMON,
    UNCOMMON,
    RARE,
    VERY_RARE,
    EXTREMELY_RARE,
    NONE
}
