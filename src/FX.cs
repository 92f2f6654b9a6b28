/*
 * Plays the dust-smoke animation once, then turns off the box collider and destroys the object
 * after the clip length has passed.
 */
using UnityEngine;
using System.Collections;

public class FX : MonoBehaviour {

	private SimpleAnimatorController animator;

	void Start () {
		
		animator = GetComponentInChildren<SimpleAnimatorController>();
		animator.Play("DustSmoke", 0, Mathf.NegativeInfinity);
		StartCoroutine(HandleFX());
	}
	
	IEnumerator HandleFX()
	{
		float time = 0;

		BoxCollider collider = GetComponent<BoxCollider>();

		// Elapsed time is summed from frame deltas, so it follows scaled game time.
		while(time < animator.CurrentAnimationClip.length)
		{
			time += Time.deltaTime;
			yield return 0;
		}
		collider.enabled = false;
		while(time < animator.CurrentAnimationClip.length)
		{
			yield return 0;
		}
		Destroy(this.gameObject);		
	}
}
