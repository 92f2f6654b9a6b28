/*
 * Moves an object each frame along a ground-plane direction while simulating a vertical hop with
 * gravity. Height is clamped at zero, and drag slows the horizontal speed until it reaches zero
 * and the component disables itself.
 */
using UnityEngine;

public class ItemSpawnEffect : MonoBehaviour {

	public float speedY;
	public float gravity;

	public float directionalSpeed;
	public float directionalDrag;
	public Vector3 direction;

	private void Update() {
		float speedDir = this.directionalSpeed * Time.deltaTime;
		float dragDir = this.directionalDrag * Time.deltaTime;

		if(this.directionalSpeed <= 0) {
			this.enabled = false;
		}

		if(this.transform.position.y <= 0 && this.speedY < 0) {
			this.speedY = 0;
		}

		Vector3 directionMoveOffset = this.direction * speedDir;

		//VERTICAL ANIMATION (MIMIC Z AXIS EFFECT)
		this.transform.position = new Vector3(
			this.transform.position.x + directionMoveOffset.x, 
			Mathf.Max(0, this.transform.position.y + (this.speedY * Time.deltaTime)), 
			this.transform.position.z + directionMoveOffset.z);

		this.speedY -= this.gravity * Time.deltaTime;

		// Example: a speed of 0.5 with a drag of 0.5 stops after about one second.
		this.directionalSpeed -= dragDir;
	}
}
