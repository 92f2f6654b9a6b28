/*
 * Shows a world-space prompt at a tile. The message form can disable the player's bomb input and
 * raises OnConfirm when the bomb button is pressed. The pickup form shows an icon for adding to an
 * empty slot or swapping, and waits for Interact to collect the item. Release turns bomb input
 * back on one frame later through a coroutine run by GameManager. Interrupting that coroutine lets
 * a new Initialize for the same player keep bomb input off.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using InControl;

public class PickupPopup : MonoBehaviour
{
    public UnityEngine.Events.UnityEvent OnConfirm { get; private set; }
	public Image iconImage;
	public Sprite iconUp;
	public Sprite iconSwitch;
	public Sprite buttonON;
	public Sprite buttonOFF;
	public Text nameText;
	public InControlButton button;

	private Player player;

	public Player Owner { get; private set; }
	public void EnableButton()
	{
		button.Enable(InControlDeviceManager.DefaultActionSet.Interact);
	}
	public void DisableButton()
    {
		button.Disable();
	}

	public void Initialize(Player player, string msg, Point tile, bool block_bomb_button = false)
	{
		// Stops any pending bomb re-enable for this player first, so the disable below isn't
		// undone a frame later.
		this.player = Owner = player;
		OnConfirm = new UnityEngine.Events.UnityEvent();
		button.Enable(InControlDeviceManager.DefaultActionSet.Interact);
		InteruptTogglePlayerActionsRoutine(player);
		StopAllCoroutines();


		nameText.text = msg;
		transform.position = new Vector3(tile.x, 0, tile.y);
		iconImage.enabled = false;

		if (block_bomb_button)
        {
			var actions = player.PlayerActions as InControlPlayerActions;
			player.TogglePlayerAction(Player.InputFlags.Bomb, false);
			// Bomb input is off for gameplay, so a bomb press here only confirms the popup.
			StartCoroutine(WaitForPress(actions.UseBomb));
        }
	}

	public void Initialize(Pickup pickup, Player player)
    {
		this.player = player;
		button.Enable(InControlDeviceManager.DefaultActionSet.Interact);
		InteruptTogglePlayerActionsRoutine(player);
		StopAllCoroutines();

		// The icon shows "up" when the player's slot of the item's class is empty and "switch"
		// when it holds something. Potion keeps the current sprite. Other classes log a warning
		// and return before the popup is shown.
		switch (pickup.item.itemClass.Value)
		{
			case ItemClass.Bomb:
				if (player.Data.Bomb.IsEmpty)
				{
					iconImage.sprite = iconUp;
				}
				else
				{
					iconImage.sprite = iconSwitch;
				}
				break;

			case ItemClass.Special:
				if (player.Data.Special.IsEmpty)
				{
					iconImage.sprite = iconUp;
				}
				else
				{
					iconImage.sprite = iconSwitch;
				}
				break;

			case ItemClass.Consumable:
				if (player.Data.Consumable.IsEmpty)
				{
					iconImage.sprite = iconUp;
				}
				else
				{
					iconImage.sprite = iconSwitch;
				}
				break;

			case ItemClass.Potion:
				break;

			default:
				Debug.LogWarning("Only Bomb and Special items can be swapped");
				return;
		}

		iconImage.enabled = true;
		pickup.item.Name.ApplyToText(nameText);
		transform.position = new Vector3(pickup.Tile.x, 0, pickup.Tile.y);


		var input = player.PlayerActions as InControlPlayerActions;

		// Don't let the player use their bomb to check the player popup
		player.TogglePlayerAction(Player.InputFlags.Bomb, false);

		StartCoroutine(WaitForPress(input.Interact, pickup, player));
	}

	public void Release()
	{
		if (player != null)
		{
			togglePlayerActionsPlayer = player;
			togglePlayerActionsRoutine = TogglePlayerActionRoutine(player);
			// Started through GameManager, so the StopAllCoroutines below doesn't cancel the
			// re-enable.
			GameManager.StartCoroutine(togglePlayerActionsRoutine);
		}

		// OnConfirm is created only by the message form of Initialize, so it can be null here.
		if (OnConfirm != null)
		{
			OnConfirm.RemoveAllListeners();
		}

		button.Disable();
		StopAllCoroutines();
	}

	private IEnumerator WaitForPress(PlayerAction player_action)
	{
		while (!player_action.WasPressed)
		{
			yield return null;
		}

		if (OnConfirm != null)
			OnConfirm.Invoke();
	}

	private IEnumerator WaitForPress(PlayerAction player_action, Pickup pickup, Player player)
	{
		while (!player_action.WasPressed)
		{
			yield return null;
		}

		// After a successful pickup, it waits one frame for the player's items to update. It then
		// calls Initialize again, so the popup shows the new state, for example switching from
		// "up" to "switch".
		if (pickup.PickupItem(player, GameManager.Instance.GameType, true) && pickup != null && !pickup.ItIsDisposed)
		{
			// Waiting till the next frame to be sure that the player's items have a chance
			// to update.
			yield return null;

			Initialize(pickup, player);
		}
	}

    #region Toggle Player Actions (Shared Code)

	private IEnumerator togglePlayerActionsRoutine;
	private Player togglePlayerActionsPlayer;

    /// <summary>
    /// Turns bomb input back on one frame after Release, then clears both fields so a later
    /// interrupt no longer matches this player.
    /// </summary>
    private IEnumerator TogglePlayerActionRoutine(Player player)
    {
        yield return null;

        player.TogglePlayerAction(Player.InputFlags.Bomb, true);

        togglePlayerActionsPlayer = null;
        togglePlayerActionsRoutine = null;
    }

    /// <summary>
    /// Stops the pending re-enable only when it was started for this same player.
    /// </summary>
    private void InteruptTogglePlayerActionsRoutine(Player player)
    {
        if (togglePlayerActionsPlayer == player)
        {
            GameManager.StopCoroutine(togglePlayerActionsRoutine);
        }
    }

    #endregion
}
