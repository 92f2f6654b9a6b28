/*
 * Destroys its GameObject about two seconds after Start by adding frame time until the deadline,
 * which was shifted by the start time, is reached.
 */
using UnityEngine;

public class BombShockwave : MonoBehaviour 
{
	private float currentTime;
	private float timeToLive = 2f;

	void Start () 
	{
		currentTime = Time.time;
		timeToLive += Time.time;
	}
	
	void Update () 
	{
		currentTime += Time.deltaTime;

		if (currentTime >= timeToLive)
		{
			Destroy(gameObject);
		}
	}
}
