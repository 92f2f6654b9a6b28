/*
 * Runs the countdown before a battle. On Start it shows the ready text, freezes every player's
 * movement, interrupts the fuse of each bomb still in play and plays an intro animation. It then
 * counts 3, 2, 1 one second apart with a sound each and shows the start text for a second. Finally
 * it plays the outro, restores movement and fuses, and tells GameManager that the countdown
 * finished.
 */
using System.Collections;
using Utility.Audio;
using UnityEngine;
using UnityEngine.UI;

public class UIBattleStartTimer : MonoBehaviour
{
	public Text readyText;
	public Text timeText;
	public Text startText;
	private SimpleAnimatorController animator;

	private void Start()
	{
		timeText.gameObject.SetActive(false);
		readyText.gameObject.SetActive(true);
		startText.gameObject.SetActive(false);
		this.animator = base.GetComponent<SimpleAnimatorController>();
		base.StartCoroutine(this.Countdown());
	}

	private IEnumerator Countdown()
	{
		int time = 3;
		yield return null;
		this.PauseGame();
		this.animator.Play("UIStartTimerIn", 0, float.NegativeInfinity);
		// The digits appear only after the full length of the intro clip.
		yield return new WaitForSeconds(this.animator.CurrentAnimationClip.length);
		this.timeText.gameObject.SetActive(true);
		// Shows 3, 2 and 1; time reaches 0 after the third pass and the loop ends.
		while (time > 0)
		{
			this.timeText.text = time.ToString();
			time--;
			AudioManager.Instance.Play(AudioTrigger.UI_COUNTDOWN);
			yield return new WaitForSeconds(1f);
		}
		this.timeText.gameObject.SetActive(false);
		this.readyText.gameObject.SetActive(false);
		this.startText.gameObject.SetActive(true);
		yield return new WaitForSeconds(1f);
		AudioManager.Instance.Play(AudioTrigger.MP_BATTLE_START);
		this.animator.Play("UIStartTimerOut", 0, float.NegativeInfinity);
		this.ResumeGame();
		GameManager.Instance.HandleGameEvent(GameEventType.COUNTDOWN_FINISHED, null);
		yield break;
	}

	private void PauseGame()
	{
		foreach (Player.ID id in GameManager.Instance.PlayerTable)
		{
			LevelManager.Instance.GetPlayer(id).DisableMovement(Player.InputFlags.All, true);
		}
		foreach (Bomb bomb in Bomb.BombTable)
		{
			// Disposed bombs are skipped, so only fuses of bombs still in play are interrupted and
			// later resumed.
			if (!bomb.ItIsDisposed)
			{
				bomb.fuse.Interrupt();
			}
		}
	}

	private void ResumeGame()
	{
		foreach (Player.ID id in GameManager.Instance.PlayerTable)
		{
			LevelManager.Instance.GetPlayer(id).ReactivateMovement(Player.InputFlags.All);
		}
		foreach (Bomb bomb in Bomb.BombTable)
		{
			if (!bomb.ItIsDisposed)
			{
				bomb.fuse.Resume();
			}
		}
	}

	public void PlaySound(AudioTrigger trigger)
	{
		AudioManager.Instance.Play(trigger);
	}
}
