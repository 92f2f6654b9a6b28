/*
 * Plays the molotov splash animation and destroys its object on the first frame where elapsed
 * scaled time reaches the clip length.
 */
using UnityEngine;

public class SplashMolotov : MonoBehaviour 
{
	private SimpleAnimatorController animator;
	private float duration;

	private void Start () 
	{
		animator = GetComponent<SimpleAnimatorController>();
		animator.Play("SplashMolotov", 0, Mathf.NegativeInfinity);
		duration = 0;
	}
	
	private void Update () 
	{
		
		duration += Time.deltaTime;
		if(duration >= animator.CurrentAnimationClip.length)
		{
			Destroy(gameObject);
		}
	}
}
