/*
 * Shows the current run's elapsed time as mm:ss in the attached Text, refreshed only when the
 * object is enabled during an Adventure game.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseTimer : MonoBehaviour
{
	private PlayerProfile profile;
	private Text textField;
	private int hours;
	private int minutes;
	private int seconds;
	private int fraction;

	private void OnEnable()
	{
		if (GameManager.Instance.GameType == GameType.Adventure)
		{
			if (textField == null)
			{
				textField = GetComponent<Text>();
			}
			UpdateTimer();
		}
	}

	private void UpdateTimer()
	{
		if (GameManager.Profile == null || GameManager.Profile.Run == null)
		{
			return;
		}

		float duration = GameManager.Profile.Run.Duration;
		// Minutes are not wrapped at 60, so 3725 seconds shows as "62:05".
		minutes = (int) (duration / 60.0f);
		seconds = (int) (duration % 60);

		textField.text = string.Format("{0:00}:{1:00}", minutes, seconds);
	}
}
