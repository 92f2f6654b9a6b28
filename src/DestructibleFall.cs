/*
 * Drops the child sprite from 12 units above its resting spot along the sprite's up axis under
 * constant gravity. When it lands, it snaps into place, stops updating and plays a landing sound.
 */
using UnityEngine;
using Utility.Audio;

[RequireComponent(typeof(DestructibleBehaviour))]
public class DestructibleFall : MonoBehaviour 
{
	private const float GRAVITY = 9.81f;

	private Transform spriteTransform;
	private Vector3 spriteTo;

	private float realtimeLastUpdate;

	// Local variables are not allocated on every update()-Call
	private float realtimeSinceLastUpdate;
	private float posY = 0.0f;
	private float speedY = 0.0f;

	private void Start()
	{
		spriteTransform = this.GetComponentInChildren<SpriteRenderer>().transform;

		spriteTo = spriteTransform.localPosition;
		posY = 12f;
		speedY = 0.0f;
		// -1 marks that no frame has been timed yet, so the first Update only records the clock.
		realtimeLastUpdate = -1f;

		spriteTransform.localPosition = spriteTo + (spriteTransform.up * posY);
	}


	private void Update()
	{
		float realtimeSinceStartup = Time.realtimeSinceStartup;

		if ( -1f < realtimeLastUpdate)
		{
			realtimeSinceLastUpdate = realtimeSinceStartup - realtimeLastUpdate;

			// Real time is used, so the fall ignores Time.timeScale. Speed is raised before
			// position: a 0.1 s frame from rest gives speed 0.981 and posY 11.9019.
			speedY += realtimeSinceLastUpdate * GRAVITY;
			posY -= speedY * realtimeSinceLastUpdate;

			if (posY < 0f)
			{
				spriteTransform.localPosition = spriteTo;
				this.enabled = false;

				AudioManager.Instance.Play( AudioTrigger.FALLING_DESTRUCTIBLE_MP );
				return;
			}
			else
			{
				spriteTransform.localPosition = spriteTo + (posY * spriteTransform.up);
			}
		}

		realtimeLastUpdate = realtimeSinceStartup;
	}
}
