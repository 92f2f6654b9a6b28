/// <summary>
/// Item categories: the equipables Bomb through Powerup are 0 to 5, then Currency through Potion
/// are 6 to 9.
/// </summary>
public enum ItemClass{
    
    // Equipables
    Bomb,
    Special,
    Ability,
    Consumable,
    Passive,
    Powerup,

    // ItemItems
    Currency,
    Health,
    Mana,
    Potion
}
