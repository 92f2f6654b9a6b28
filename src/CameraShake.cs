using UnityEngine;

/// <summary>
/// Shakes the local position of its object around its rest position for a while. A running shake
/// is replaced only by one of at least its priority.
/// </summary>
public class CameraShake : MonoBehaviour
{
	/// <summary>
	/// Seconds a shake lasts when Shake is given only its amount.
	/// </summary>
	public float defaultDuration = 0.2f;

	private Vector3 restPosition;
	private float amount;
	private float duration;
	private float time;
	private int priority;
	private bool itIsShaking;

	/// <summary>
	/// Shakes by amount units for defaultDuration seconds.
	/// </summary>
	public void Shake(float amount)
	{
		Shake(amount, defaultDuration, 0);
	}

	/// <summary>
	/// Shakes by amount units for duration seconds; the offset shrinks to nothing at the end.
	/// </summary>
	public void Shake(float amount, float duration, int priority)
	{
		if (itIsShaking && priority < this.priority)
			return;

		if (!itIsShaking)
			restPosition = transform.localPosition;

		this.amount = amount;
		this.duration = duration;
		this.priority = priority;
		time = 0f;
		itIsShaking = true;
	}

	private void LateUpdate()
	{
		if (!itIsShaking)
			return;

		time += Time.deltaTime;

		if (time >= duration)
		{
			itIsShaking = false;
			transform.localPosition = restPosition;
			return;
		}

		float strength = amount * (1f - time / duration);
		transform.localPosition = restPosition + Random.insideUnitSphere * strength;
	}

	private void OnDisable()
	{
		if (itIsShaking)
		{
			itIsShaking = false;
			transform.localPosition = restPosition;
		}
	}
}
