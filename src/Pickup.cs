/*
 * Adds the game-mode rules for collecting a pickup. In Adventure mode outside a shop, some item
 * classes open a shared confirmation popup instead of being taken. Everything else goes through
 * PickupItem, which applies the item, plays a sound chosen by class, shows feedback and dispatches
 * an ITEM_PICKUP event. The popup is acquired from and returned to PickupManager, and is released
 * on dispose or when a collider leaves the trigger.
 */
using Utility;
using UnityEngine;
using Utility.Audio;
using Utility.NavigationDetail;
using Utility.NavigationSystem;
using Utility.Localization;

public class Pickup : PickupBase
{
    /// <summary>
    /// Shop pickups skip the popup path and go straight to PickupItem.
    /// </summary>
    public bool itIsInShop = false;
    /// <summary>
    /// Set only while this pickup holds the manager's shared popup, and cleared by ReleasePopup.
    /// </summary>
    private PickupPopup popup;

    private PlayerDataUI playerDataUI;

    public override void OnPickup(Player player, bool spawn_feedback = true)
    {
        GameType game_type = GameManager.Instance.GameType;

        // Bomb, Special, Consumable and Potion items open the popup here. The return means the
        // item is not taken until the popup acts on it.
        if (game_type == GameType.Adventure && itIsInShop == false)
        {
            switch (item.itemClass.Value)
            {
                case ItemClass.Bomb:
                case ItemClass.Special:
                case ItemClass.Consumable:
                case ItemClass.Potion:
                    popup = PickupManager.Instance.AcquirePopup(this);
                    popup.Initialize(this, player);
                    return;
            }
        }

        PickupItem(player, game_type);

        // In Battle the pickup is disposed whatever PickupItem did. In Adventure, disposal is left
        // to the item's own Pickup method.
        if (game_type == GameType.Battle)
        {
            Dispose();
        }
    }

    /// <summary>
    /// Returns true in Battle, and in Adventure when the item accepts the pickup. Any other game
    /// type returns false without touching the item.
    /// </summary>
    public bool PickupItem(Player player, GameType game_type, bool spawn_feedback = true)
    {
        Item targetItem = item;

        if (game_type == GameType.Battle)
        {
            // In Battle the result of Pickup is ignored, so sounds and the event always follow.
            item.Pickup(player, this);

            switch (item.itemClass.Value)
            {
                case ItemClass.Special:
                case ItemClass.Ability:
                case ItemClass.Passive:
                case ItemClass.Potion:
                    {
                        AudioManager.Instance.Play(AudioTrigger.PICKUP_SPECIAL);
                        FeedbackManager.Instance.SpawnFeedback(targetItem.Name, player, player.transform.position);
                        break;
                    }

                case ItemClass.Powerup:
                    {
                        // The three horseshoe types play the damage sound. Other powerups play the
                        // default pickup sound.
                        if (item.itemType == ItemType.HORSESHOE || item.itemType == ItemType.GILDED_HORSESHOE || item.itemType == ItemType.CURSED_HORSESHOE)
                        {
                            AudioManager.Instance.Play(AudioTrigger.PLAYER_DAMAGE);
                        }
                        else
                        {
                            AudioManager.Instance.Play(AudioTrigger.PICKUP_DEFAULT);
                        }

                        break;
                    }

                case ItemClass.Bomb:
                    {
                        AudioManager.Instance.Play(AudioTrigger.PICKUP_WEAPON);
                        FeedbackManager.Instance.SpawnFeedback(targetItem.Name, player, player.transform.position);
                        break;
                    }
            }

            new ItemEvent(targetItem, GameEventType.ITEM_PICKUP).Dispatch();

            return true;
        }
        else if (game_type == GameType.Adventure)
        {
            // On refusal, Powerup and Health show "at max", while Special, Ability, Passive and
            // Potion show "already owned". Other classes get no feedback.
            if (item.Pickup(player, this) == false)
            {
                switch (item.itemClass.Value)
                {
                    case ItemClass.Powerup:
                    case ItemClass.Health:
                        {
                            // The refusal feedback appears at the pickup's position, while Battle
                            // feedback appears at the player's position.
                            FeedbackManager.Instance.SpawnFeedback(new I2LocalizationTerm("AT MAX VALUE"), player, transform.position);
                            break;
                        }

                    case ItemClass.Special:
                    case ItemClass.Ability:
                    case ItemClass.Passive:
                    case ItemClass.Potion:
                        {
                            FeedbackManager.Instance.SpawnFeedback(new I2LocalizationTerm("ITEM IN POSSESSION"), player, transform.position);
                            break;
                        }
                }
            }
            else
            {
                // Classes not listed, such as Powerup and Health, get no sound on success but
                // still dispatch the event.
                switch (item.itemClass.Value)
                {
                    case ItemClass.Mana:
                        {
                            AudioManager.Instance.Play(AudioTrigger.PICKUP_MANA);
                            break;
                        }

                    case ItemClass.Ability:
                        {
                            AudioManager.Instance.Play(AudioTrigger.PICKUP_ABILITY);
                            break;
                        }

                    case ItemClass.Special:
                    case ItemClass.Passive:
                        {
                            AudioManager.Instance.Play(AudioTrigger.PICKUP_SPECIAL);
                            break;
                        }

                    case ItemClass.Bomb:
                        {
                            AudioManager.Instance.Play(AudioTrigger.PICKUP_WEAPON);
                            break;
                        }

                    case ItemClass.Consumable:
                    case ItemClass.Potion:
                        {
                            AudioManager.Instance.Play(AudioTrigger.PICKUP_DEFAULT);
                            break;
                        }
                }

                new ItemEvent(targetItem, GameEventType.ITEM_PICKUP).Dispatch();

                return true;
            }
        }

        return false;
    }

    protected override void OnTriggerExit(Collider other)
    {
        // Walking away from the pickup closes its popup before the base class clears the creator.
        ReleasePopup();
        base.OnTriggerExit(other);
    }

    public override void Dispose()
    {
        // The popup is freed before the base dispose, which notifies listeners such as the pool.
        ReleasePopup();
        base.Dispose();
    }

    private void ReleasePopup()
    {
        // The manager releases only if this pickup is still the acquirer, so a stale reference
        // cannot close another pickup's popup.
        if (popup != null)
        {
            PickupManager.Instance.ReleasePopup(this);
            popup = null;
        }
    }
}
