/*
 * Plays the ground-shot animation and destroys the object once more time than the clip length has
 * passed.
 */
using UnityEngine;

public class GroundShot : MonoBehaviour 
{
	private SimpleAnimatorController animator;
	private float animTime;

	void Start () 
	{
		animator = GetComponent<SimpleAnimatorController> ();
		animator.Play ("GroundShots", 0, Mathf.NegativeInfinity);

		animTime = 0;
	}

	void Update()
	{
		animTime += Time.deltaTime;

		if(animTime > animator.CurrentAnimationClip.length)
		{
			Destroy(gameObject);
		}
	}
}
