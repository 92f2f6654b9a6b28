using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The HUD popup for a chain combo: it shows the hit count and the XP earned for duration
/// seconds. A new combo restarts it.
/// </summary>
public class ComboPopup : MonoBehaviour
{
	public GameObject panel;
	public Text hitCountText;
	public Text xpText;
	public float duration = 2f;

	/// <summary>
	/// Shows "x" and the hit count, and "+" and the XP, for the combo the player set off.
	/// </summary>
	public void EnablePopup(int hit_count, Player player, int xp)
	{
		if (hitCountText != null)
			hitCountText.text = "x" + hit_count;

		if (xpText != null)
			xpText.text = "+" + xp + " XP";

		if (panel != null)
			panel.SetActive(true);

		StopAllCoroutines();
		StartCoroutine(HideRoutine());
	}

	private IEnumerator HideRoutine()
	{
		yield return new WaitForSeconds(duration);

		if (panel != null)
			panel.SetActive(false);
	}
}
