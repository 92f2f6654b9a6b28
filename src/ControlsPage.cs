/*
 * Starts an Adventure game, with the submit sound, when the submit action is pressed. The
 * InControl module is fetched lazily from the current EventSystem, and presses are checked only
 * from the frame after it is found.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Utility.Localization;
using Utility.Audio;

public class ControlsPage : DialogPage
{
	private InControl.InControlInputModule inputModule;

	private void Update()
	{
		if (inputModule == null)
		{
			if (EventSystem.current != null)
				inputModule = EventSystem.current.GetComponent<InControl.InControlInputModule>();
			
			return;
		}
		
		if (inputModule.SubmitAction.WasPressed)
		{
			AudioManager.Instance.Play(AudioTrigger.UI_SUBMIT);
			GameObject.FindObjectOfType<GameMenu>().StartGame(GameType.Adventure);
		}
	}
}
