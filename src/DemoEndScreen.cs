/*
 * Shows the demo's end screen. It starts the ending music and ends the profile's current run. A
 * submit press ends the game and plays the submit sound, and a whistle plays two seconds after the
 * screen appears.
 */
using System.Collections;
using Utility.Audio;
using UnityEngine;
using UnityEngine.Events;

public class DemoEndScreen : MonoBehaviour
{
	public InControlButton button;
	void Start()
    {
        AudioManager.Instance.Play(AudioTrigger.MUSIC_ENDING);
        button.Enable(InControlDeviceManager.DefaultActionSet.SubmitAction, on_click_listener: this.OnContinue);
		StartCoroutine(EndDemo());
		GameManager.Profile.EndRun();
	}

    void OnContinue(InControlButton sender)
    {
		GameManager.Instance.End();
	    AudioManager.Instance.Play(AudioTrigger.UI_SUBMIT);
    }

	IEnumerator EndDemo() {
		// The whistle is timed from Start, and nothing stops it if Continue is pressed first.
		yield return new WaitForSeconds(2f);
		AudioManager.Instance.Play(AudioTrigger.MISC_WHISTLE);
	}
}
