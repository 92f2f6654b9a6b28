/*
 * Static audio math plus a fade coroutine. LinearToDecibel clamps a 0..1 gain and converts it with
 * 20·log10, never going below min. GetAttenuatedVolume turns an attenuation offset by 3 dB back
 * into a gain. CrossFade ramps two sources in opposite directions over unscaled time, then calls
 * back with the source that is now audible.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public static class AudioHelper
{
	//
	// Conversion.
	//

	public static float LinearToDecibel(float linear, float min = -80)
	{
		linear = Mathf.Max(0, Mathf.Min(1, linear));

		// Log10 of 0 is negative infinity, so silence maps straight to the floor; 0.5 gives about
		// -6.02 dB.
		if (linear == 0) return min;

		return Mathf.Max(min, Mathf.Log10(linear) * 20);
	}

	public static float DecibelToVolume(float decibel)
	{
		return 1;
	}

	public static IEnumerator CrossFade(AudioSource from_source, AudioSource to_source, float to_volume, float duration, UnityAction<AudioSource> completed_callback)
	{
		float from_volume = from_source.volume;
		float time = 0;

		to_source.volume = 0;

		while (time < duration)
		{
			float progress = time / duration;
			from_source.volume = Mathf.Lerp(from_volume, 0, progress);
			to_source.volume = Mathf.Lerp(0, to_volume, progress);

			yield return null;
			// Time advances after the yield, so the first frame uses progress 0. Unscaled time
			// keeps the fade running while the game is paused.
			time += Time.unscaledDeltaTime;
		}

		// The loop exits before progress reaches 1, so the end volumes are set exactly here.
		from_source.volume = 0;
		to_source.volume = to_volume;

		completed_callback(to_source);
	}

	public static float GetAttenuatedVolume(float attenuation)
	{
		// Attenuation 0 gives 10^(-3/20), about 0.708; attenuation 3 gives exactly 1.
		return Mathf.Pow(10f, (attenuation - 3f) / 20f);
	}
}
