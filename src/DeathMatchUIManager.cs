/*
 * Holds a UI overlay image and a game over panel. It provides a coroutine that recomputes the
 * overlay's alpha each frame from elapsed time over fade_duration, yielding one frame between
 * updates until the duration has passed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class DeathMatchUIManager : MonoBehaviour {

	public Image overlay;
	public GameObject gameOverPanel;

	public IEnumerator Fade(float fade_duration, float endAlpha){

		float time = 0.0f;

		// calculate starting color
		Color color = overlay.color;
		color.a = Mathf.Abs(color.a - endAlpha);
		
		while(time < fade_duration){
			
			time += Time.deltaTime;
			
			// calculate color
			color.a = Mathf.Abs(time/fade_duration - endAlpha);
			
			// update overlay in UI
			overlay.color = color;
			
			// actualize color change
			yield return null;
			
		}

	}

}
