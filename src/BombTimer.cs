/*
 * Clock-style countdown that counts bomb.TimerTicks, clamped to 0 through 63, at framesPerSecond
 * ticks per second and shows the remaining count on two dials. It raises OnDetonate one tick after
 * reaching zero. Interrupt and Resume pause it between ticks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class BombTimer : BombDetonationTechnique 
{
	public int framesPerSecond;
	public SpriteRenderer minuteDial;
	public SpriteRenderer hourDial;
	public Sprite[] dialSprites;

	public bool isInterrupted;

	public override void Initialize(Bomb bomb)
	{
		gameObject.SetActive(true);
		StartCoroutine(Countdown(Mathf.Max(0, Mathf.Min(63, bomb.TimerTicks))));
	}

	public override void Interrupt()
	{
		isInterrupted = true;
	}

	public override void Resume()
	{
		isInterrupted = false;
	}

	private IEnumerator Countdown(int ticks_till_boom)
	{
		float time_per_tick = 1f / Mathf.Max(1, framesPerSecond);

		UpdateDials(ticks_till_boom);

		while (ticks_till_boom > 0)
		{
			while (isInterrupted)
			{
				yield return null;
			}

			yield return new WaitForSeconds(time_per_tick);

			ticks_till_boom --;
			UpdateDials(ticks_till_boom);
		}

		while (isInterrupted)
		{
			yield return null;
		}

		yield return new WaitForSeconds(time_per_tick);

		OnDetonate.Invoke();
		OnDetonate.RemoveAllListeners();
	}

	private void UpdateDials(int ticks_till_boom)
	{
		// The minute dial shows ticks mod 8 and the hour dial shows ticks divided by 8 rounded up;
		// 19 ticks give minute 3 and hour 3. The hour dial falls back to sprite 0 when the array
		// is too short.
		minuteDial.sprite = dialSprites[ticks_till_boom % 8];

		if (ticks_till_boom == 0)
		{
			hourDial.sprite = dialSprites[0];
		}
		else
		{
			int hourDial_val = (ticks_till_boom + 7) / 8;

			if (hourDial_val < dialSprites.Length)
			{
				hourDial.sprite = dialSprites[hourDial_val];
			}
			else
			{
				hourDial.sprite = dialSprites[0];
			}
		}
	}
}
