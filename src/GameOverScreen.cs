using UnityEngine;

public class GameOverScreen : MonoBehaviour
{
	public InControlButton button;
	/// <summary>
	/// On entry: submit is bound to continue and the profile's run ends.
	/// </summary>
	void Start()
	{
		button.Enable(InControlDeviceManager.DefaultActionSet.SubmitAction, on_click_listener: this.OnContinue);
		GameManager.Profile.EndRun();
	}

	void OnContinue(InControlButton sender)
	{
		GameManager.Instance.End();
	}
}
