using UnityEngine;

public class Tree : TileGridBehaviour
{
	public float randomOffset;
	public float randomSizeMin;
	public float randomSizeMax;

	protected override void Start ()
	{
		base.Start ();

		Vector3 pos = transform.position;
		// Jitter of up to randomOffset on x and z. y is pinned to 0 afterwards.
		pos.x += Random.Range (-randomOffset, randomOffset);
		pos.z += Random.Range (-randomOffset, randomOffset);
		pos.y = 0;
		transform.position = pos;

		// We generate a scale of the tree
		Vector3 scale = new Vector3();
		// Each axis is drawn separately, and the result replaces the prefab's own scale.
		scale.x = Random.Range (randomSizeMin, randomSizeMax);
		scale.y = Random.Range (randomSizeMin, randomSizeMax);
		scale.z = Random.Range (randomSizeMin, randomSizeMax);
		transform.localScale = scale;
		// We add a rotation to the trunk
		transform.Rotate(transform.right,15,Space.World);

	}
}
