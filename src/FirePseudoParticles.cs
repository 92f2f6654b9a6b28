/*
 * Gives each fire copy a random animation speed between 0.75 and 1 and a random scale of 1 to 2
 * per axis, so copies look varied.
 */
using UnityEngine;

public class FirePseudoParticles : MonoBehaviour 
{

	private Animator animator;
	private SpriteRenderer spriteRender;

	// Use this for initialization
	void Start () 
	{
		animator = GetComponent<Animator>();
		animator.speed = Random.Range(0.75f, 1.0f);
		spriteRender = GetComponentInChildren<SpriteRenderer>();
		gameObject.transform.localScale = new Vector3(Random.Range(1.0f, 2.0f), Random.Range(1.0f, 2.0f), Random.Range(1.0f, 2.0f));
	}
}
