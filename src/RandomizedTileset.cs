/*
 * Picks a prefab for one configured tile type, weighted by chance, or uniformly when the weights
 * sum to zero. The grid overload ignores position.
 */
using System;
using UnityEngine;

public class RandomizedTileset : SubTilesetRefactor
{
	public TileType tileType;
	[SerializeField]
	private Prefab[] prefabs;
	[NonSerialized]
	private float totalChance;

	public override void Initialize ()
	{
		totalChance = 0;

		for (int i = 0; i < prefabs.Length; ++i)
		{
			totalChance += prefabs[i].chance;
		}
	}

	public override bool GetTilePrefab (TileType tile_type, out GameObject prefab)
	{
		// The totals are recomputed on every call, so weight edits take effect at once.
		Initialize ();

		if (tile_type == tileType)
		{
			if (totalChance == 0)
			{
				prefab = prefabs[UnityEngine.Random.Range(0, prefabs.Length)].prefab;
				return true;
			}
			else {
				float min = 0;
				// Example: chances 1 and 3 give a total of 4, and a roll of 2.5 passes the running
				// sum of 1 and stops at 4, picking the second prefab.
				float rand = UnityEngine.Random.Range(0f, totalChance);
				for (int i = 0; i < prefabs.Length; ++i)
				{
					min += prefabs[i].chance;
					if (rand < min)
					{
						prefab = prefabs[i].prefab;
						return true;
					}
				}
			}
		}
        
        prefab = null;
		return false;
	}

	[Serializable]
	private struct Prefab
	{
		public GameObject prefab;
		public float chance;
	}

	public override bool GetTilePrefab (TileType tile_type, TileGrid tile_grid, int x, int y, out GameObject prefab)
	{
		return GetTilePrefab (tile_type, out prefab);
	}
}
