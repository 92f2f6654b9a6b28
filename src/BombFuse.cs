/*
 * Burning-fuse countdown: Initialize picks the short, long or default duration from the bomb's
 * fuse type and starts Countdown, which raises OnDetonate when that time has passed. While
 * counting, it plays the Fuse clip offset so the clip ends at detonation. It also blinks the
 * material's _BlinkColor ever faster and jitters the bomb sprite sideways. Interrupt and Resume
 * pause and restore both the count and the animator speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BombFuse : BombDetonationTechnique 
{
	private SimpleAnimatorController animator;
	private bool isInterrupted;
	private float animationSpeed;

	public float defaultTimer = 2f;
	public float shortTimer = 1f;
	public float longTimer = 3f;

	[Range(1f, 30f)]
	public float blinkFrequency = 10f;

	public override void Initialize(Bomb bomb) 
	{
		gameObject.SetActive(true);
		animator = GetComponent<SimpleAnimatorController>();
		isInterrupted = false;

		switch (bomb.fuseType)
		{
		case FuseType.SHORT:
			StartCoroutine(Countdown(bomb, shortTimer));

			break;

		case FuseType.LONG:
			StartCoroutine(Countdown(bomb, longTimer));

			break;

		case FuseType.DEFAULT:
		default:
			StartCoroutine(Countdown(bomb, defaultTimer));

			break;
		}
	}

	public override void Interrupt()
	{
		isInterrupted = true;

		if (animator != null)
		{
			// Saves the current speed so Resume can restore it.
			animationSpeed = animator.Speed;
			animator.Speed = 0f;
		}
	}

	public override void Resume()
	{
		isInterrupted = false;

		if (animator != null)
		{
			animator.Speed = animationSpeed;
		}
	}

	private IEnumerator Countdown(Bomb bomb, float timer)
	{
		float time = 0f;
		float animation_offset = 0;
		// Starting at 270 degrees puts the sine at its minimum, so the blink begins at the
		// unmodified colour.
		float radians = 270f * Mathf.Deg2Rad;
		AnimationClip animation_clip;
		
		if (animator.TryGetAnimationClip("Fuse", out animation_clip))
		{
			// Example: a 3 s clip with a 1 s short fuse starts 2 s in, so the clip ends as the
			// bomb goes off.
			animation_offset = animation_clip.length - timer;
		}
		
		animator.Play("Fuse", 0, animation_offset);
		
		Vector3 position = bomb.bombTransform.localPosition;
		
		var material = bomb.bombTransform.GetComponent<SpriteRenderer>().material;
		Color color_a = material.GetColor("_BlinkColor");
		Color color_b = color_a;
		color_b.a = 0.25f;
		
		while (time < timer)
		{
			while (isInterrupted)
			{
				yield return null;
			}

			// The blink rate eases from 1 up to blinkFrequency cycles per second as time
			// approaches timer.
			float radians_per_second = Mathf.Lerp(1f, blinkFrequency, Easing.Cubic(Mathf.Min(1f, time / timer))) * 2 * Mathf.PI;
			radians += Time.deltaTime * radians_per_second;

			float curve_value = Mathf.Sin(radians) / 2 + 0.5f;
			material.SetColor("_BlinkColor", Color.Lerp(color_a, color_b, curve_value));

			if (Mathf.RoundToInt(curve_value) == 0)
			{
				position.x = 0f;
			}
			else
			{
				position.x = -1 / 32.0f;
			}

			bomb.bombTransform.localPosition = position;
			
			yield return null;
			
			// Paused frames are spent in the inner loop and never added to time.
			time += Time.deltaTime;
		}
		
		OnDetonate.Invoke();
		OnDetonate.RemoveAllListeners();
	}
}
