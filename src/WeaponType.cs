/// <summary>
/// Weapon kinds with fixed numeric values; None is zero, the enum's default value.
/// </summary>
public enum WeaponType {
    None = 0,
    Explosive = 1,
    Colt = 2,
    Shotgun = 3,
    Knife = 4,
    GatlingMobile = 5,
    GatlingStationary = 6,
    Trap = 7,
    Tomahawk = 8
}
