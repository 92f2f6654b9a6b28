/*
 * Spawns one fire particle prefab as a child of each listed transform, rotated -90 degrees on X
 * and given a random scale of 1 to 2 per axis. Nothing spawns if the list is empty or the prefab
 * is missing.
 */
using System.Collections.Generic;
using UnityEngine;

public class Intro3DFireParticlesSpawner : MonoBehaviour
{
	public List<Transform> fireTransform;
	public GameObject FireParticlePrefab;

	private void Start ()
	{
		if (fireTransform == null || fireTransform.Count == 0)
		{
			return;
		}

		if (FireParticlePrefab == null)
		{
			return;
		}

		for (int i = 0; i < fireTransform.Count; i++)
		{
			Vector3 randomScale = new Vector3 (Random.Range (1f, 2f), Random.Range (1f, 2f), Random.Range (1f, 2f));
			GameObject currentFireParticle = Instantiate (FireParticlePrefab, fireTransform [i].position, Quaternion.Euler (new Vector3(-90f, 0f, 0f)), fireTransform [i]);
			currentFireParticle.transform.localScale = randomScale;
		}
	}
}
