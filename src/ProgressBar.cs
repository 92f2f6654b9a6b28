/*
 * Drives a UI bar whose fill either scales between 0 and 1 (SCALE) or is sized in layout units
 * (UNIT), along one axis. SetProgress eases the fill toward a target through a coroutine that
 * lerps each frame, while SetInstantProgress cancels that coroutine and jumps straight to the
 * value. Update runs a separate blink cycle that alternates the fill and border colors until
 * blinkCount reaches zero.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
	public enum FillMode
	{
		SCALE,
		UNIT
	}

	public RectTransform fill;
	public FillMode fillMode;
	public float fillSizePerUnit;
	public float fillPadding = 0.0f;
	public Axis axis;

	/// <summary>
	/// Both values are in the space the private SetProgress takes: a 0–1 fraction plus padding in
	/// SCALE mode, or units times fillSizePerUnit plus padding in UNIT mode.
	/// </summary>
	protected float targetValue;
	protected float currentValue;

	protected float timeToBlink;
	private IEnumerator progressRoutine;
	[HideInInspector]
	public int blinkCount = 0;

	public float lerpSpeed;
	public float blinkInterval;
	public Color blinkColor;
	private Color initialFillColor;

	public Image fillImage;
	public Image borderImage;
	public Image backgroundImage;
	
	protected virtual void Awake()
	{
		initialFillColor = fillImage.color;
		this.progressRoutine = null;
	}

	public void StopBlink()
	{
		this.fillImage.color = this.initialFillColor;
		this.borderImage.color = Color.white;
		this.blinkCount = 0;
	}

	public void Blink(int count = 3)
	{
		// For count we want the number of times the bar alternates from normal to blinking rather
		// than number of toggles (normal->change, change->normal).
		blinkCount = count * 2;
	}

	protected virtual void Update()
	{
		if (blinkCount > 0)
		{
			// While idle, timeToBlink is held at blinkInterval, so the first toggle lands on the
			// first frame. Blink(3) gives 6 toggles (blink, normal three times) and ends on the
			// normal colors.
			if (timeToBlink >= blinkInterval)
			{
				if (fillImage.color == blinkColor)
				{
					fillImage.color = initialFillColor;
					borderImage.color = Color.white;
				}
				else
				{
					fillImage.color = blinkColor;
					borderImage.color = blinkColor;
				}

				timeToBlink = 0.0f;
				blinkCount--;
			}

			timeToBlink += Time.deltaTime;
		}
		else
		{
			timeToBlink = blinkInterval;
			fillImage.color = initialFillColor;
			borderImage.color = Color.white;
		}
	}

	public void SetSize(float size)
	{
		var rect = transform as RectTransform;

		if (fillMode == FillMode.UNIT)
		{
			// In UNIT mode size counts units: 3 units with fillSizePerUnit 20 and padding 4 sets
			// the bar's own rect to 64.
			size *= fillSizePerUnit;
		}

		switch (axis)
		{
			case Axis.HORIZONTAL:
				rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size + fillPadding);
				break;
			case Axis.VERTICAL:
				rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size + fillPadding);
				break;
		}
	}

	public void SetProgress(float value, float max_value)
	{
		switch (fillMode)
		{
			case FillMode.SCALE:
				// For example, value 30 of max 120 with no padding gives a target of 0.25, a
				// quarter scale on the chosen axis.
				targetValue = value / max_value + fillPadding;
				break;
			case FillMode.UNIT:
				targetValue = value * fillSizePerUnit + fillPadding;
				break;
		}

		if (progressRoutine != null)
		{
			StopCoroutine(progressRoutine);
		}
		// The enumerator is stored even when it cannot start, so the next call's StopCoroutine
		// step still finds it; while inactive the fill stays where it was.
		progressRoutine = SetProgressRoutine();
		if (!gameObject.activeInHierarchy)
		{
			// if not active, we can't start a coroutine
			return;
		}
		StartCoroutine(progressRoutine);
	}

	private IEnumerator SetProgressRoutine()
	{
		// Each frame closes the fraction Time.deltaTime * lerpSpeed of the remaining gap. The loop
		// ends when the values compare equal, or when that fraction reaches 1 and Lerp returns the
		// target.
		while (currentValue != targetValue)
		{
			SetProgress(Mathf.Lerp(currentValue, targetValue, Time.deltaTime * lerpSpeed));
			yield return 0;
		}

		SetProgress(targetValue);

		progressRoutine = null;
	}

	public void SetInstantProgress(float value, float max_value)
	{
		if (progressRoutine != null)
		{
			StopCoroutine(progressRoutine);
			progressRoutine = null;
		}
		switch (fillMode)
		{
			case FillMode.SCALE:
				this.SetProgress(value / max_value + fillPadding);
				break;
			case FillMode.UNIT:
				value *= fillSizePerUnit;
				value += fillPadding;
				this.SetProgress(value);
				break;
		}
	}

    public void SetInstantProgress(float progress)
    {
        if (progressRoutine != null)
        {
            StopCoroutine(progressRoutine);
            progressRoutine = null;
        }
        // Here progress is already in target space, so only padding is added; in UNIT mode it is
        // not multiplied by fillSizePerUnit.
        this.SetProgress(progress + fillPadding);
    }

	private void SetProgress(float progress)
	{
		switch (axis)
		{
			case Axis.HORIZONTAL:
				switch (fillMode)
				{
					default:
						(fill.transform as RectTransform).SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, progress);
						break;
					case FillMode.SCALE:
						// The scale is clamped to 0..1, but currentValue keeps the unclamped
						// input, including padding.
						fill.transform.localScale = new Vector3(Mathf.Max(0.0f, Mathf.Min(1.0f, progress)), 1.0f, 1.0f);
						break;
				}
				break;
			case Axis.VERTICAL:
				switch (fillMode)
				{
					default:
						(fill.transform as RectTransform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, progress);
						break;
					case FillMode.SCALE:
						fill.transform.localScale = new Vector3(1.0f, Mathf.Max(0.0f, Mathf.Min(1.0f, progress)), 1.0f);
						break;
				}
				break;
		}

		currentValue = progress;
	}
}
