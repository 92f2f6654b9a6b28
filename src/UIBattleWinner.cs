/*
 * Shows the battle winner's portrait and laser, chosen by player ID, and then plays the winner
 * animation and music. After the animation has finished, the continue button appears, and any key
 * or controller button ends the game through GameManager.
 */
using System.Collections;
using System.Collections.Generic;
using Utility.Audio;
using UnityEngine;
using UnityEngine.UI;

public class UIBattleWinner : MonoBehaviour
{
	private SimpleAnimatorController animator;
	public Image playerImage;
	public Image playerLaser;
	public List<Sprite> portraitsList;
	public List<Sprite> lasersList;
	private bool canContinue;
	public Button buttonContinue;
	private UIBattleScore uiBattleScore;

	private void Awake()
	{
		this.canContinue = false;
		this.buttonContinue.gameObject.SetActive(false);
	}

	public void Initialize(Player.ID player_id, UIBattleScore ui_battle_score)
	{
		this.uiBattleScore = ui_battle_score;
		this.animator = base.GetComponent<SimpleAnimatorController>();
		// Player IDs are used one-based, so ID 1 picks the first sprite in each list.
		this.playerImage.sprite = this.portraitsList[(int)player_id - 1];
		this.playerLaser.sprite = this.lasersList[(int)player_id - 1];
		// Activating the object lets Start run WinnerRoutine, which needs the uiBattleScore
		// supplied above.
		base.gameObject.SetActive(true);
	}

	private void Start()
	{
		base.StartCoroutine(this.WinnerRoutine());
	}

	private void Update()
	{
		// Input is ignored until WinnerRoutine has finished.
		if (!this.canContinue)
		{
			return;
		}
		if (Input.anyKeyDown || InControlDeviceManager.AnyButtonDown)
		{
			this.Continue();
		}
	}

	private IEnumerator WinnerRoutine()
	{
		if (this.animator == null)
		{
			this.animator = base.GetComponent<SimpleAnimatorController>();
		}
		this.uiBattleScore.NextPage(null);
		this.animator.Play("UIBattleWinnerPanel", 0, float.NegativeInfinity);
		AudioManager.Instance.Stop(AudioChannelID.Music);
		AudioManager.Instance.Play(AudioTrigger.MP_WIN_MUSIC);
		AudioManager.Instance.Play(AudioTrigger.MP_PLAYER_WINS);
		// Yields a frame, then waits for the current clip's length before accepting input.
		yield return 0;
		yield return new WaitForSeconds(this.animator.CurrentAnimationClip.length);
		this.canContinue = true;
		this.buttonContinue.gameObject.SetActive(true);
		yield break;
	}

	private void Continue()
	{
		GameManager.Instance.End();
	}
}
