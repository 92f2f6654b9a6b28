/// <summary>
/// Enemy kinds with explicit numbers, so reordering members leaves every value unchanged; None is 0
/// and regular enemies run from 1 to 16.
/// </summary>
public enum EnemyType
{
    None                 = 0,

    Farmer               = 1,
    PyjamaFarmer         = 2,
    Goat                 = 3,
    EvilGoat             = 4,
    Redneck              = 5,
    TorchThrower         = 6,

    Bandit               = 7,
    Coyote               = 8,
    Golddigger           = 9,
    GatlingGun           = 10,

    Boar                 = 11,
    Wolf                 = 12,
    Trapper              = 13,

    ShamanThunder        = 14,
    TomahawkNative       = 15,

    GatlingBigGuy        = 16,

    /// <summary>
    /// Boss kinds take the contiguous values 17 through 23.
    /// </summary>
    BossEvilGoat         = 17,
    BossRanch            = 18,
    BossGolddigger       = 19,
    Boss2                = 20,
    BossShaman           = 21,
    BossBigBertha        = 22,
    BossGunslinger       = 23
}
