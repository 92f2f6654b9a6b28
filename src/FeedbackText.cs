using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Utility.Localization;

/// <summary>
/// A short text that appears at a world position, rises for duration seconds and then switches
/// its object off, which hands it back to the pool it came from.
/// </summary>
public class FeedbackText : MonoBehaviour
{
	public Text text;
	public float duration = 1f;
	public float riseSpeed = 1f;

	/// <summary>
	/// Shows the localized term at pos and starts the rise.
	/// </summary>
	public void Initialize(ILocalizationTerm term, Vector3 pos)
	{
		if (text == null)
			text = GetComponentInChildren<Text>(true);

		gameObject.SetActive(true);
		transform.position = pos;

		if (text != null)
			text.text = term.Localize();

		StopAllCoroutines();
		StartCoroutine(Rise());
	}

	private IEnumerator Rise()
	{
		float time = 0f;

		while (time < duration)
		{
			yield return null;
			time += Time.deltaTime;
			transform.position += Vector3.up * riseSpeed * Time.deltaTime;
		}

		gameObject.SetActive(false);
	}
}
