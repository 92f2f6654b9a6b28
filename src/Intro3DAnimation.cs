/*
 * Runs the intro. The object idles at start; StartIntro then plays the day-night animation, the UI
 * transition and the intro music, and shows a skip button after half a second. Skipping or calling
 * StartGame stops the SFX and ambience channels and loads the Loadout menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utility.Audio;
using Utility.Easing;

public class Intro3DAnimation : MonoBehaviour
{
	public SimpleAnimatorController uiAnimator;
	private SimpleAnimatorController animator;

	public InControlButton skipIntroButton;

	public GameObject gibsonCharacter;
	public GameObject[] fullScreenCuts;
	public GameObject[] cloudColorAnimators;
	
	void Start () 
	{
		// The Background object's animator replaces whatever was assigned to this field.
		uiAnimator = GameObject.Find("Background").GetComponent<SimpleAnimatorController>();
		animator = GetComponent<SimpleAnimatorController>();
		animator.Play("Intro3D_idle", 0, Mathf.NegativeInfinity);
	}

	private void OnSkipIntro( InControlButton sender )
	{
		skipIntroButton.gameObject.SetActive(false);
		StartGame();
	}

	public void StartIntro()
	{
		StartCoroutine(ActivateSkipUI(0.5f));

		AudioManager.Instance.Play(AudioTrigger.MUSIC_GAME_INTRO);

		animator.Play("Intro3D_daynightAnimation", 0, Mathf.NegativeInfinity);
		uiAnimator.Play("Transition", 0, Mathf.NegativeInfinity);
	}	
	
	public void GibsonStand ()
	{
		gibsonCharacter.GetComponentInChildren<SimpleAnimatorController> ().Play ("GibsonStanding", 0, Mathf.NegativeInfinity);
	}


	/// <summary>
	/// Shows cut i and hides the one before it; for example, i = 2 hides cut 1. i must be a valid
	/// index into fullScreenCuts.
	/// </summary>
	public void EnableFullScreenCut(int i)
	{
		fullScreenCuts[i].SetActive(true);

		if(i != 0)
		{
			fullScreenCuts[i-1].SetActive(false);
		}
	}

	public void EnableCloudColorChange()
	{}

	IEnumerator ActivateSkipUI(float duration)
	{
		yield return new WaitForSeconds(duration);

		// The skip button is bound to the default submit action only after the delay.
		skipIntroButton.Enable ( InControlDeviceManager.DefaultActionSet.SubmitAction, null, OnSkipIntro );
		skipIntroButton.gameObject.SetActive (true);
	}
	
	public void PlayIntroSound(AudioTrigger trigger)
	{
		AudioManager.Instance.Play(trigger);
	}

	public void StartGame()
	{
		AudioManager.Instance.Stop (AudioChannelID.SFX);
		AudioManager.Instance.Stop (AudioChannelID.Ambience);
		PersistentUI.Instance.LoadMenuScene ("Loadout");
	}
}
