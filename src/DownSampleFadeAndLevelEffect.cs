using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Fades the room view in and out over fadeDuration seconds. Level is 0 when the view is faded
/// out and 1 when it is fully shown (the level of the view); OnFadeCompleted is raised at the end of every fade.
/// </summary>
public class DownSampleFadeAndLevelEffect : MonoBehaviour
{
	public float fadeDuration = 0.5f;

	public UnityEvent OnFadeCompleted = new UnityEvent();

	private float level = 1f;
	private float target = 1f;

	public bool IsFading { get; private set; }

	/// <summary>
	/// Fades the view in from black.
	/// </summary>
	public void fadeIn()
	{
		level = 0f;
		StartFade(1f);
	}

	/// <summary>
	/// Fades the view out to black from where it is.
	/// </summary>
	public void fadeOut()
	{
		StartFade(0f);
	}

	private void StartFade(float target_level)
	{
		target = target_level;
		IsFading = true;
	}

	private void Update()
	{
		if (!IsFading)
			return;

		float step = fadeDuration > 0f ? Time.deltaTime / fadeDuration : 1f;
		level = Mathf.MoveTowards(level, target, step);

		if (level == target)
		{
			IsFading = false;
			OnFadeCompleted.Invoke();
		}
	}
}
