/*
 * Turns its own GameObject off whenever it is enabled on a console or mobile platform whose flag
 * is set; either matching flag is enough.
 */
using UnityEngine;

/// <summary>
/// Deactivates GameObjects for desired platfroms.
/// </summary>
public class DeactivateForPlatform : MonoBehaviour
{
	public bool console = true;
	public bool mobile = true;

	private void OnEnable()
	{
		if (Application.isConsolePlatform && console)
		{
			gameObject.SetActive(false);

			return;
		}

		if (Application.isMobilePlatform && mobile)
		{
			gameObject.SetActive(false);

			return;
		}
	}
}
