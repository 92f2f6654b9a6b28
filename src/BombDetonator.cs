/*
 * Remote detonator for player-owned bombs, tracked in a static per-player list. The first entry in
 * that list, the earliest registered, is the active one and shows the active sprite. A DETONATE
 * player event fires only that active detonator. It shows the detonate sprite, waits 0.1 seconds,
 * disposes itself and then raises OnDetonate. Disposal removes the detonator from the list,
 * refreshes the others so the next one becomes active, and unsubscribes it from player events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

using Utility.Audio;

public class BombDetonator : BombDetonationTechnique
{
	private static Dictionary<Player.ID, List<BombDetonator>> activeDetonatorTable;
	public Sprite inactive;
	public Sprite active;
	public Sprite detonate;

	private Player player;
	private List<BombDetonator> detonatorTable;
	private SpriteRenderer spriteRenderer;
	private bool isActive;

	/// <summary>
	/// Returns 0 when no detonator was ever registered for the player.
	/// </summary>
	public static int ActiveDetonatorBombCount(Player player)
	{
		List<BombDetonator> player_detonator_table = null;

		if (activeDetonatorTable != null && activeDetonatorTable.TryGetValue(player.Id, out player_detonator_table))
		{
			return player_detonator_table.Count;
		}

		return 0;
	}

	public static bool HasActiveDetonatorBombs(Player player)
	{
		List<BombDetonator> player_detonator_table = null;

		if (activeDetonatorTable != null && activeDetonatorTable.TryGetValue(player.Id, out player_detonator_table))
		{
			return player_detonator_table.Count > 0;
		}

		return false;
	}

	public override void Initialize(Bomb bomb)
	{
		player = bomb.Owner as Player;

		if (player == null)
		{
			Debug.LogError("Detonator can only be attached to a bomb owned by the player!");
		}

		gameObject.SetActive(true);

		spriteRenderer = GetComponent<SpriteRenderer>();

		if (activeDetonatorTable == null)
		{
			activeDetonatorTable = new Dictionary<Player.ID, List<BombDetonator>>();
		}

		if (!activeDetonatorTable.TryGetValue(player.Id, out detonatorTable))
		{
			detonatorTable = new List<BombDetonator>();
			activeDetonatorTable.Add(player.Id, detonatorTable);
		}

		// The Contains check keeps a re-initialized detonator from being listed twice.
		if (!detonatorTable.Contains(this))
		{
			detonatorTable.Add(this);
		}

		UpdateDetonatorState();

		LevelManager.Instance.PlayerEvent.AddListener(OnPlayerEvent);
	}

	public override void Interrupt ()
	{
		// Uninterruptible
	}

	public override void Resume ()
	{
		// Uninterruptible
	}

	public override void Dispose()
	{
		if (detonatorTable != null)
		{
			if (detonatorTable.Contains(this))
			{
				detonatorTable.Remove(this);

				// When this removal empties the player's list, the player's special is used.
				if (detonatorTable.Count == 0)
				{
					player.Data.Special.Use(player);
				}
			}

			foreach (var detonator in detonatorTable)
			{
				detonator.UpdateDetonatorState();
			}
		}

		LevelManager.Instance.PlayerEvent.RemoveListener(OnPlayerEvent);

		base.Dispose();
	}

	private void OnPlayerEvent(PlayerEventType evt, Player player)
	{
		if (isActive && gameObject.activeSelf && player == this.player && evt == PlayerEventType.DETONATE)
		{
			StartCoroutine(Detonate());
		}
	}

	internal void UpdateDetonatorState()
	{
		if (spriteRenderer != null)
		{
			// Only index 0 is active, so one detonate press sets off one bomb at a time in
			// placement order.
			isActive = (detonatorTable[0] == this);

			if (isActive)
			{
				spriteRenderer.sprite = active;
			}
			else
			{
				spriteRenderer.sprite = inactive;
			}
		}
	}

	private IEnumerator Detonate()
	{
		AudioManager.Instance.Play(AudioTrigger.PLAYER_USE_DETONATOR);
		// The detonator leaves the list before the 0.1 s wait; the others are refreshed only when
		// Dispose runs after it.
		detonatorTable.Remove(this);
		spriteRenderer.sprite = detonate;
		yield return new WaitForSeconds(0.1f);
		Dispose();
		OnDetonate.Invoke();
		OnDetonate.RemoveAllListeners();
	}
}
