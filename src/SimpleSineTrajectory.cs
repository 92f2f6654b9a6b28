/*
 * Moves an object to a target over a set duration. It advances at a constant ground speed while
 * its height follows half a sine wave, then snaps exactly onto the target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SimpleSineTrajectory : MonoBehaviour {

	private Vector3 target;
	private Vector3 force;
	private float gravity;
	private BoxCollider boxCollider;

	//Util

	public void Initialize(Vector3 target, float duration, float height) {
		this.target = target;
		this.force = new Vector3();
		this.force.x = (target.x - this.transform.position.x) / duration;
		this.force.y = 0;
		this.force.z = (target.z - this.transform.position.z) / duration;

		StartCoroutine(this.MoveOnTrajectory(duration, height));
	}

	private IEnumerator MoveOnTrajectory(float duration, float height) {
		Vector3 position = this.transform.position;
		float time = 0;

		while(time < duration) {
			position += force * Time.deltaTime;
			// Height is set, not added: with duration 1 and height 2 it is 0 at the start and 2
			// halfway, and the starting y is ignored.
			position.y = Mathf.Sin(Mathf.PI * (time / duration)) * height;

			this.transform.position = position;

			yield return null;

			time += Time.deltaTime;
		}

		this.transform.position = this.target;
	}
}
