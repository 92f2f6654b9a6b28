/*
 * Counts a battle time limit down each frame and shows it as mm:ss, rounded up so the display
 * reaches 00:00 only at the very end. The text turns lastSecondsColor from five seconds left. At
 * zero the timer stops itself and reports BATTLE_TIMER_END to GameManager. SetTimer only stores
 * the duration, while StartTimer also enables updating and reports BATTLE_TIMER_START.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIBattleTimer : MonoBehaviour
{
	public Text text;
	public Color lastSecondsColor = Color.red;
	private float duration;
	private SimpleAnimatorController animatorController;

	private void Start()
	{
		// With no positive duration at Start, updating stays off until StartTimer.
		if (this.duration <= 0f)
		{
			base.enabled = false;
		}
	}

	private void Update()
	{
		this.duration = Mathf.Max(0f, this.duration - Time.deltaTime);
		// For example, 4.2 s left shows 00:05, and 0 shows 00:00.
		TimeSpan timeSpan = TimeSpan.FromSeconds((double)Mathf.Ceil(this.duration));
		this.text.text = string.Format("{0:D2}:{1:D2}", timeSpan.Minutes, timeSpan.Seconds);
		if (this.duration <= 5f)
		{
			this.text.color = this.lastSecondsColor;
		}
		// Max holds duration at exactly 0, so this branch runs once and the timer then disables
		// itself.
		if (this.duration == 0f)
		{
			this.text.text = "00:00";
			this.EndTimer();
			GameManager.Instance.HandleGameEvent(GameEventType.BATTLE_TIMER_END, null);
		}
	}

	public void SetTimer(float duration)
	{
		this.duration = duration;
	}

	public void StartTimer(float duration)
	{
		this.duration = duration;
		this.StartTimer();
	}

	public void StartTimer()
	{
		base.enabled = true;
		this.animatorController = base.GetComponent<SimpleAnimatorController>();
		if (this.animatorController != null)
		{
			this.animatorController.Play("timer_in", 0, float.NegativeInfinity);
		}
		GameManager.Instance.HandleGameEvent(GameEventType.BATTLE_TIMER_START, null);
	}

	public void EndTimer()
	{
		if (this.animatorController != null)
		{
			this.animatorController.PlayUnscaled("timer_out", 0, float.NegativeInfinity);
		}
		base.enabled = false;
	}
}
