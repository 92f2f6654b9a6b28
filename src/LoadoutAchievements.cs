/*
 * Defines achievements that watch game events through OnGameEvent and call UnlockAchievement when
 * their condition holds. Some unlock on a single event. Others track flags that OnGameManagerStart
 * clears at each run start, or compare lifetime profile statistics against an AchievementProgress
 * target. Several follow a disqualify-then-reward pattern: a forbidden item use, pickup, property
 * increase or self-inflicted explosion removes the handler from GameEvent.Dispatcher. While it
 * stays removed, the later RUN_END that would unlock never reaches that instance. Checks on the
 * current run's state read AdventureData for the profile's own player id.
 */
using UnityEngine;
using UnityEngine.Events;

public class LuckyYou : LoadoutAchievementGE
{
    public LuckyYou(
        PlayerProfile player,
        AchievementId id,
        string name,
        string description,
        ItemType item_to_unlock
        ) : base(player, id, name, description, item_to_unlock)
    {
    }

    protected override void OnGameEvent(GameEvent evt)
    {
        PropertyEvent prop_event = null;

        // Runs on every luck increase but unlocks only once the profile's own player has luck at
        // its maximum. If there is no player data for this profile id, nothing happens.
        if (
                evt.Type == GameEventType.PROPERTY_INCREASE &&
                evt.TryCastTo(out prop_event) &&
                prop_event.PropertyType == PropertyType.LUCK
            )
        {
            PlayerData player_data = AdventureData.Instance.GetPlayerData(PlayerProfile.Id);

            if (player_data != null && player_data.Luck.ItIsAtMaximum)
            {
                this.UnlockAchievement();
            }
        }
    }
}


/// <summary>
/// Unlocks when jump, roll and camouflage have all been equipped during one run. Equip events only
/// ever set the flags and never clear them.
/// </summary>
public class Ninja : LoadoutAchievementGE
{
    private bool playerHoldsJump = false;
    private bool playerHoldsRoll = false;
    private bool playerHoldsCamouflage = false;

    public Ninja(
        PlayerProfile player,
        AchievementId id,
        string name,
        string description,
        ItemType item_to_unlock
        ) : base(player, id, name, description, item_to_unlock)
    {
    }

    /// <summary>
    /// Clears the flags at each run start so that items equipped in an earlier run don't count,
    /// then lets the base class do its own start handling.
    /// </summary>
    public override void OnGameManagerStart()
    {
        playerHoldsJump = false;
        playerHoldsRoll = false;
        playerHoldsCamouflage = false;

        base.OnGameManagerStart();
    }

    protected override void OnGameEvent(GameEvent evt)
    {
        if (evt.Type == GameEventType.ITEM_EQUIP)
        {
            ItemEvent itemEvent = null;

            // Equip events that aren't ItemEvents are skipped.
            if (evt.TryCastTo(out itemEvent))
            {
                switch (itemEvent.Item.Type)
                {
                    case ItemType.JUMP:
                        playerHoldsJump = true;
                        break;

                    case ItemType.ROLL:
                        playerHoldsRoll = true;
                        break;

                    case ItemType.CAMOUFLAGE:
                        playerHoldsCamouflage = true;
                        break;

                    // Any other item leaves the flags unchanged and skips the completion check.
                    default:
                        return;
                }

                // Example: equipping jump, then roll, then camouflage unlocks on the third equip,
                // and the order of the three does not matter.
                if (playerHoldsJump && playerHoldsRoll && playerHoldsCamouflage)
                {
                    this.UnlockAchievement();
                }
            }
        }
    }
}


public class NoChainNoGain : LoadoutAchievementGE
{
    public NoChainNoGain(
        PlayerProfile player,
        AchievementId achievement_id,
        string name,
        string description,
        ItemType item_to_unlock
        ) : base(player, achievement_id, name, description, item_to_unlock)
    {
    }

    protected override void OnGameEvent(GameEvent evt)
    {
        ChainEvent chainEvent = null;

        if (
            evt.Type == GameEventType.CHAIN &&
            evt.TryCastTo(out chainEvent)
        )
        {
            /// To unlock the achievement we need more than 3 enemies in the chain
            if (chainEvent.Chain.GetEnemyHitCount() > 3)
            {
                this.UnlockAchievement();
                // Unsubscribes after unlocking, so later chains are no longer inspected.
                GameEvent.Dispatcher.RemoveListener(OnGameEvent);
            }
        }
    }
}


/// <summary>
/// Rewards ending a run with Vengeance or Mercy without having used a memento or a shaman call in
/// it.
/// </summary>
public class NoMistakes : LoadoutAchievementGE
{
    public NoMistakes(
        PlayerProfile player,
        AchievementId id,
        string name,
        string description,
        ItemType item_to_unlock
        ) : base(player, id, name, description, item_to_unlock)
    {
    }

    protected override void OnGameEvent(GameEvent evt)
    {
        switch (evt.Type)
        {
            case GameEventType.ITEM_USE:
                ItemEvent itemEvt = evt as ItemEvent;

                // An ITEM_USE event must arrive as an ItemEvent; anything else is rejected with
                // NotSupportedException.
                if (itemEvt == null)
                {
                    throw new System.NotSupportedException();
                }

                switch (itemEvt.Item.Type)
                {
                    case ItemType.MEMENTO:
                    case ItemType.SHAMAN_CALL:
                        // Using either item disqualifies the run by dropping this handler, so the
                        // RUN_END case below is never reached while it stays removed.
                        GameEvent.Dispatcher.RemoveListener(OnGameEvent);
                        break;
                }
                break;

            case GameEventType.RUN_END:
                RunEvent runEvt = null;

                if (evt.TryCastTo(out runEvt))
                {
                    // Any other end type leaves the achievement locked.
                    switch (runEvt.End)
                    {
                        case RunEvent.EndType.Vengeance:
                        case RunEvent.EndType.Mercy:
                            this.UnlockAchievement();
                            break;
                    }
                }
                break;
        }
    }
}


public class NukeDukem : LoadoutAchievementGE
{
    public NukeDukem(
        PlayerProfile player,
        AchievementId id,
        string name,
        string description,
        ItemType item_to_unlock
        ) : base(player, id, name, description, item_to_unlock)
    {
    }

    protected override void OnGameEvent(GameEvent evt)
    {
        EnemyEvent enemyEvt = null;

        if (
                evt.Type == GameEventType.ENEMY_DEFEATED &&
                evt.TryCastTo(out enemyEvt)
           )
        {
            // A defeat with no weapon can't qualify.
            if (enemyEvt.Weapon == null)
            {
                return;
            }

            if (enemyEvt.Weapon.WeaponType == WeaponType.Explosive)
            {
                Explosive explosive = enemyEvt.Weapon as Explosive;

                // Needs a nuclear-propagation explosive that damaged at least 3 enemies; at
                // exactly 2 it does not unlock. After unlocking, the handler removes itself.
                if (explosive.Propagation == Explosive.PropagationType.Nuclear &&
                    explosive.DamagedEnemies > 2
                   )
                {
                    this.UnlockAchievement();
                    GameEvent.Dispatcher.RemoveListener(OnGameEvent);
                }
            }
        }
    }
}


public class OCD : LoadoutAchievementGE
{
    public OCD(
        PlayerProfile player,
        AchievementId id,
        string name,
        string description,
        ItemType item_to_unlock
        ) : base(player, id, name, description, item_to_unlock)
    {
    }

    protected override void OnGameEvent(GameEvent evt)
    {
        // A single cleared-destructibles event is enough.
        if (evt.Type == GameEventType.ROOM_DESTRUCTIBLES_CLEARED)
        {
            this.UnlockAchievement();
        }
    }
}


public class PiggieBank : LoadoutAchievementGE
{
    public PiggieBank(
        PlayerProfile player,
        AchievementId id,
        string name,
        string description,
        ItemType item_to_unlock
        ) : base(player, id, name, description, item_to_unlock)
    {
    }

    protected override void OnGameEvent(GameEvent evt)
    {
        if (evt.Type == GameEventType.PROPERTY_INCREASE)
        {
            PropertyEvent propertyEvt = evt as PropertyEvent;

            // A PROPERTY_INCREASE event must arrive as a PropertyEvent; otherwise
            // NotSupportedException is thrown.
            if (propertyEvt == null)
            {
                throw new System.NotSupportedException();
            }

            // Compares the gold total after the increase. Going from 4990 to 5010 unlocks, and so
            // does any increase while gold is already at 5000 or more.
            if (propertyEvt.PropertyType == PropertyType.GOLD &&
                propertyEvt.After >= 5000
                )
            {
                this.UnlockAchievement();
            }
        }
    }
}


public class Pistolero : LoadoutAchievementGE
{
    public Pistolero(
        PlayerProfile player,
        AchievementId id,
        string name,
        string description,
        ItemType item_to_unlock
        ) : base(player, id, name, description, item_to_unlock)
    {
        // The target of 25 is measured against lifetime Colt and Shotgun kills from the profile
        // statistics, not kills in the current run.
        Progress = new AchievementProgress(AchievementProgress.Type.xOffY, 25);

        // Seeds the progress from stored statistics at construction. If the count is already
        // complete but the entry isn't achieved, this is only logged.
        if (CheckCompleted() && !ItIsAchieved)
        {
            Debug.Log("Whoops!");
        }
    }

    public override void UnlockAchievementByCheat()
    {
        if (ItIsAchieved)
        {
            return;
        }

        // Dispatches one Bandit EnemyEvent with WeaponType.Colt per step of the target, 25 in all.
        // It does nothing once the achievement is achieved.
        int iterations = Progress.target;
        for (int i = 0; i < iterations; i++)
        {
            EnemyEvent new_enemy_evt = new EnemyEvent(EnemyType.Bandit, WeaponType.Colt);
            new_enemy_evt.Dispatch();
        }
    }

    protected override void OnGameEvent(GameEvent evt)
    {
        // CheckCompleted refreshes Progress from the statistics on every defeat, so the current
        // count is kept up to date even before completion.
        if (evt.Type == GameEventType.ENEMY_DEFEATED && CheckCompleted())
        {
            this.UnlockAchievement();
        }
    }

    /// <summary>
    /// Sets Progress to the count GetWeaponKillCount reports for Colt and Shotgun, then returns
    /// whether that count has reached the target.
    /// </summary>
    private bool CheckCompleted()
    {
        Stats_Enemies stats = PlayerProfile.Statistics.Enemies;

        Progress.SetCurrent(
            stats.GetWeaponKillCount(WeaponType.Colt, WeaponType.Shotgun)
        );

        return Progress.IsCompleted;
    }
}


/// <summary>
/// Rewards ending a run with Vengeance or Mercy without picking up compensation or flame-up and
/// without raising bomb maximum or bomb flame count.
/// </summary>
public class PlainAndSimple : LoadoutAchievementGE
{
    public PlainAndSimple(
        PlayerProfile player,
        AchievementId id,
        string name,
        string description,
        ItemType item_to_unlock
        ) : base(player, id, name, description, item_to_unlock)
    {
    }

    protected override void OnGameEvent(GameEvent evt)
    {
        switch (evt.Type)
        {
            case GameEventType.ITEM_PICKUP:
                ItemEvent itemEvent = null;

                if (evt.TryCastTo(out itemEvent))
                {
                    // Either pickup disqualifies the run by removing this handler.
                    if ((itemEvent.Item.Type == ItemType.COMPENSATION) ||
                         itemEvent.Item.Type == ItemType.FLAME_UP)
                    {
                        GameEvent.Dispatcher.RemoveListener(OnGameEvent);
                    }
                }
                break;

            case GameEventType.PROPERTY_INCREASE:
                PropertyEvent propertyEvent = null;

                // Increases to bomb maximum or bomb flame count disqualify the run the same way;
                // other property increases are ignored.
                if (evt.TryCastTo(out propertyEvent) &&
                    (propertyEvent.PropertyType == PropertyType.BOMB_MAXIMUM ||
                     evt.TryCastTo(out propertyEvent) &&
                     propertyEvent.PropertyType == PropertyType.BOMB_FLAME_COUNT)
                    )
                {
                    GameEvent.Dispatcher.RemoveListener(OnGameEvent);
                }

                break;

            case GameEventType.RUN_END:
                RunEvent runEvt = null;

                // Reached only if no disqualifying event removed the handler first.
                if (evt.TryCastTo(out runEvt))
                {
                    switch (runEvt.End)
                    {
                        case RunEvent.EndType.Vengeance:
                        case RunEvent.EndType.Mercy:
                            this.UnlockAchievement();
                            break;
                    }
                }
                break;
        }
    }
}


/// <summary>
/// Unlocks once both double shot and quickshoot have been equipped in the same run; the flags reset
/// at each run start.
/// </summary>
public class SonOfAGun : LoadoutAchievementGE
{
    private bool playerHoldsDoubleShot = false;
    private bool playerHoldsQuickShot = false;

    public SonOfAGun(
        PlayerProfile player,
        AchievementId id,
        string name,
        string description,
        ItemType item_to_unlock
        ) : base(player, id, name, description, item_to_unlock)
    {
    }

    public override void OnGameManagerStart()
    {
        playerHoldsDoubleShot = false;
        playerHoldsQuickShot = false;

        base.OnGameManagerStart();
    }

    /// <summary>
    /// Unlike Ninja, other items fall through the switch and simply rerun the check, which can only
    /// pass once both flags are set.
    /// </summary>
    protected override void OnGameEvent(GameEvent evt)
    {
        if (evt.Type == GameEventType.ITEM_EQUIP)
        {
            ItemEvent itemEvent = null;

            if (evt.TryCastTo(out itemEvent))
            {
                switch (itemEvent.Item.Type)
                {
                    case ItemType.DOUBLE_SHOT:
                        playerHoldsDoubleShot = true;
                        break;

                    case ItemType.QUICKSHOOT:
                        playerHoldsQuickShot = true;
                        break;
                }

                if (playerHoldsDoubleShot && playerHoldsQuickShot)
                {
                    this.UnlockAchievement();
                }
            }
        }
    }
}


public class Spirited : LoadoutAchievementGE
{
    public Spirited(
        PlayerProfile player,
        AchievementId id,
        string name,
        string description,
        ItemType item_to_unlock
        ) : base(player, id, name, description, item_to_unlock)
    {
    }

    protected override void OnGameEvent(GameEvent evt)
    {
        PropertyEvent prop_event = null;

        if (
                evt.Type == GameEventType.PROPERTY_INCREASE &&
                evt.TryCastTo(out prop_event) &&
                prop_event.PropertyType == PropertyType.SPECIAL_MANA_REGEN
            )
        {
            // Unlocks when a mana regeneration increase leaves the profile's own player at maximum
            // special mana regeneration. Missing player data is skipped.
            PlayerData player_data = AdventureData.Instance.GetPlayerData(PlayerProfile.Id);

            if (player_data != null && player_data.Special.SpecialManaRegeneration.ItIsAtMaximum)
            {
                this.UnlockAchievement();
            }
        }
    }
}


public class TheBombslinger : LoadoutAchievementGE
{
    public TheBombslinger(
        PlayerProfile player,
        AchievementId id,
        string name,
        string description,
        ItemType item_to_unlock
        ) : base(player, id, name, description, item_to_unlock)
    {
        // The target of 250 is measured against the lifetime total of defeated enemies, whatever
        // the weapon.
        Progress = new AchievementProgress(AchievementProgress.Type.xOffY, 250);

        if (CheckCompleted() && !ItIsAchieved)
        {
            Debug.Log("Whoops!");
        }
    }

    public override void UnlockAchievementByCheat()
    {
        if (ItIsAchieved)
        {
            return;
        }

        // Uses the same cheat pattern as Pistolero, dispatching 250 Bandit events with
        // WeaponType.None.
        int iterations = Progress.target;
        for (int i = 0; i < iterations; i++)
        {
            EnemyEvent new_enemy_evt = new EnemyEvent(EnemyType.Bandit, WeaponType.None);
            new_enemy_evt.Dispatch();
        }
    }

    protected override void OnGameEvent(GameEvent evt)
    {
        if (evt.Type == GameEventType.ENEMY_DEFEATED && CheckCompleted())
        {
            this.UnlockAchievement();
        }
    }

    /// <summary>
    /// Checks if you have killed 250 enemies
    /// </summary>
    public bool CheckCompleted()
    {
        Stats_Enemies stats = PlayerProfile.Statistics.Enemies;

        Progress.SetCurrent(
            stats.GetTotalDefeatedCount()
            );

        return Progress.IsCompleted;
    }
}


public class TheQuickening : LoadoutAchievementGE
{
    /// <summary>
    /// In seconds
    /// </summary>
    public const float FOURTY_FIVE_MINUTES = 45 /* minutes */ * 60 /* seconds / minute */;

    public TheQuickening(
        PlayerProfile player,
        AchievementId id,
        string name,
        string description,
        ItemType item_to_unlock
        ) : base(player, id, name, description, item_to_unlock)
    {
    }

    protected override void OnGameEvent(GameEvent evt)
    {
        // FOURTY_FIVE_MINUTES is 45 × 60 = 2700 seconds. A run record must exist and be shorter
        // than that: 2699 seconds qualifies, exactly 2700 does not.
        if (
            evt.Type == GameEventType.RUN_END &&
            PlayerProfile.Run != null &&
            PlayerProfile.Run.Duration < FOURTY_FIVE_MINUTES)
        {
            // The ending is read from GameManager rather than from the RUN_END event, and it must
            // be MERCY or REVENGE.
            if (GameManager.Instance.AdventureEnding == AdventureEnding.MERCY ||
                GameManager.Instance.AdventureEnding == AdventureEnding.REVENGE
                )
            {
                this.UnlockAchievement();
            }
        }
    }
}


public class TheSpecialist : LoadoutAchievementGE
{
    private bool playerWasHitByOwnFlame = false;

    public TheSpecialist(
        PlayerProfile player,
        AchievementId id,
        string name,
        string description,
        ItemType item_to_unlock
        ) : base(player, id, name, description, item_to_unlock)
    {
    }

    protected override void OnGameEvent(GameEvent evt)
    {
        switch (evt.Type)
        {
            case GameEventType.PLAYER_GET_DAMAGE:
                PlayerEvt playerEvent = null;
                // Only explosive damage counts, and only when the inflictor is this profile's own
                // player; explosions from anyone else are ignored.
                if (evt.TryCastTo(out playerEvent) &&
                       playerEvent.Weapon != null &&
                       playerEvent.Weapon.WeaponType == WeaponType.Explosive
                    )
                {
                    Player player = playerEvent.Inflictor as Player;
                    if (player != null && player.Id == PlayerProfile.Id)
                    {
                        // Being hit by one's own explosive removes the handler, so the run-end
                        // reward is lost while it stays removed.
                        GameEvent.Dispatcher.RemoveListener(OnGameEvent);
                        break;
                    }
                }
                break;

            case GameEventType.RUN_END:
                RunEvent runEvt = null;

                if (evt.TryCastTo(out runEvt))
                {
                    // A Vengeance or Mercy ending unlocks only if the handler was still subscribed
                    // when the run ended.
                    switch (runEvt.End)
                    {
                        case RunEvent.EndType.Vengeance:
                        case RunEvent.EndType.Mercy:
                            this.UnlockAchievement();
                            break;
                    }
                }
                break;
        }
    }
}


public class YouShallNotPass : LoadoutAchievementGE
{
    public YouShallNotPass(
        PlayerProfile player,
        AchievementId id,
        string name,
        string description,
        ItemType item_to_unlock
        ) : base(player, id, name, description, item_to_unlock)
    {
    }

    protected override void OnGameEvent(GameEvent evt)
    {
        // A single blocked enemy unlocks it.
        if (evt.Type == GameEventType.ENEMY_BLOCKED)
        {
            this.UnlockAchievement();
        }
    }
}
