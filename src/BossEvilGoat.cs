using System.Collections;
using UnityEngine;

/// <summary>
/// The evil goat boss: an EvilGoat with the boss health bar. It waits until the room starts
/// (after the boss intro), plays its dialogue when the scene holds a BossDialogue, then fights.
/// </summary>
public class BossEvilGoat : EvilGoat
{
	protected override void Awake()
	{
		// Set before Enemy.Awake and Start, which read it for the health bar.
		this.itIsBoss = true;
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
		this.ItIsActive = false;
		if (this.uiBossHealthBar != null)
		{
			this.uiBossHealthBar.Display(UIBossHealthBar.CHARACTER.EVILGOAT);
		}
		GameManager.Instance.GameEvent.AddListener(OnGameEvent);
	}

	protected override void OnDestroy()
	{
		if (GameManager.Instance != null && GameManager.Instance.GameEvent != null)
		{
			GameManager.Instance.GameEvent.RemoveListener(OnGameEvent);
		}
		base.OnDestroy();
	}

	private void OnGameEvent(GameEventType evt, GameEventMessage msg)
	{
		if (evt == GameEventType.ROOM_START)
		{
			GameManager.Instance.GameEvent.RemoveListener(OnGameEvent);
			StartCoroutine(DialogueRoutine());
		}
	}

	private IEnumerator DialogueRoutine()
	{
		BossDialogue dialogue = GameObject.FindObjectOfType<BossDialogue>();
		if (dialogue != null && this.Player != null)
		{
			yield return StartCoroutine(dialogue.StartDialogue(this.Player, BossDialogue.CHARACTER.EVILGOAT));
		}
		this.ItIsActive = true;
	}
}
