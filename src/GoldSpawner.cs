/*
 * Splits a gold value into ingots, pouches and coins and throws fresh pieces out of a tile in
 * random arcs. Initialize builds the spawn list only when none exists, and SpawnRoutine consumes
 * the list and then nulls it. OnGoldPickupDestroyed refills the list with each destroyed piece's
 * type and position, so the next spawn restores those pieces in place. Once every spawned piece
 * has been disposed, the spawner removes itself from its room.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GoldSpawner : ISpawner {

	private int valueToSpawn;
	private Point tile;
	private List<GoldSpawnPoint> goldToSpawn;
	private List<Pickup> spawnedGold;
	private List<Vector3> directionTable;
	private bool itIsRespawn;
	public bool onlySpawnCoins = false;
	public float speedVertical = 4.5f;
	public float gravity = 15f;
	public float speedHorizontal = 0.5f;
	public float horizontalDrag = 0.5f;
	public float spawnZOffset = 0.15f;
	public float randomSpawnRange = 0.2f;

	public GoldSpawner(int value_to_spawn, Point tile) {
		this.valueToSpawn = value_to_spawn;
		this.tile = tile;
	}

	public bool ItIsEnemySpawner {
		get {
			return false;
		}
	}

	public void Initialize(Room room) {
		if(this.goldToSpawn == null) {
			this.goldToSpawn = new List<GoldSpawnPoint>();

			int value_to_spawn = this.valueToSpawn;

			if(!this.onlySpawnCoins) {
				// The split is greedy: 63 becomes 2 ingots (50), 2 pouches (10) and 3 coins. With
				// onlySpawnCoins set, 63 becomes 63 coins.
				this.InitializeSpawnTable(this.goldToSpawn, ItemType.GOLD_INGOT, 25, ref value_to_spawn);
				this.InitializeSpawnTable(this.goldToSpawn, ItemType.GOLD_POUCH, 5, ref value_to_spawn);
			}
			this.InitializeSpawnTable(this.goldToSpawn, ItemType.GOLD_COIN, 1, ref value_to_spawn);
			this.itIsRespawn = false;
		}
	}

	private void InitializeSpawnTable(List<GoldSpawnPoint> spawn_table, ItemType item_type, int item_value, ref int value_to_spawn) {
		// Integer division gives the count, and the remainder is passed on to the next, smaller
		// item.
		int amount_to_spawn = (int)(value_to_spawn / item_value);
		value_to_spawn = value_to_spawn % item_value;

		for(int i = 0; i < amount_to_spawn; ++i) {
			spawn_table.Add(new GoldSpawnPoint(item_type, Vector3.zero));
		}
	}

	public void Spawn(Room room, Transform transform) {
		// Runs as a coroutine through GameManager because this class is not a component and cannot
		// start coroutines itself.
		GameManager.StartCoroutine(this.SpawnRoutine(room));
	}

	private IEnumerator SpawnRoutine(Room room) {
		this.spawnedGold = new List<Pickup>();

		if(this.goldToSpawn == null) {
			Debug.Log("Warning GoldSpawner with no gold left is trying to spawn");
			yield break;
		}

		foreach(GoldSpawnPoint gold_spawn_point in this.goldToSpawn) {
			Pickup gold_pickup = ItemManager.Instance.GetItemPickup(gold_spawn_point.itemType, true);

			gold_pickup.Initialize(room, this.tile);

			// Restored pieces go straight back to their saved positions without a spawn effect.
			if(this.itIsRespawn) {
				gold_pickup.transform.position = gold_spawn_point.position;
			}
			else {
				ItemSpawnEffect spawn_effect = gold_pickup.SpawnEffect;

				// Grid x maps to world x and grid y to world z. The effect's speeds vary by plus
				// or minus randomSpawnRange, so the default 4.5 vertical speed lands between 3.6
				// and 5.4.
				gold_pickup.transform.position = new Vector3(tile.x, 0, tile.y);

				if(spawn_effect != null) {
					spawn_effect.speedY = UnityEngine.Random.Range(speedVertical * (1 - randomSpawnRange), speedVertical * (1 + randomSpawnRange));
					spawn_effect.gravity = gravity;
					spawn_effect.direction = this.GetDirection();
					spawn_effect.directionalSpeed = UnityEngine.Random.Range(speedHorizontal * (1 - randomSpawnRange), speedHorizontal * (1 + randomSpawnRange));
					spawn_effect.directionalDrag = horizontalDrag;
					spawn_effect.enabled = true;
				}

				// Fresh pieces are released one per frame, while restored pieces all appear in the
				// same frame.
				yield return null;
			}

			gold_pickup.onDispose.AddListener(this.OnGoldPickup);
			gold_pickup.onDestroy.AddListener(this.OnGoldPickupDestroyed);

			this.spawnedGold.Add(gold_pickup);
		}

		goldToSpawn.Clear();
		goldToSpawn = null;

		this.itIsRespawn = true;
	}

	private void OnGoldPickup(TileBehaviour sender) {
		this.spawnedGold.Remove(sender as Pickup);

		if(this.spawnedGold.Count == 0) {
			sender.Room.RemoveSpawner(this);
		}
	}

	private void OnGoldPickupDestroyed(TileBehaviour sender) {
		Pickup pickup = sender as Pickup;
		if(pickup != null) {
			if(this.goldToSpawn == null) {
				this.goldToSpawn = new List<GoldSpawnPoint>();
			}

			goldToSpawn.Add(new GoldSpawnPoint(pickup.item.itemType, pickup.transform.position));
		}
	}

	public void Unspawn() {
	}

	public void Dispose() {
		this.Unspawn();
	}

	public ISpawner Clone() {
		return this;
	}

	private Vector3 GetDirection() {
		// Keeps a deck of nine directions, one random angle in each 45-degree sector plus a zero
		// vector. It deals them without replacement and rebuilds the deck when empty, so up to
		// nine pieces in a row go different ways.
		if(this.directionTable == null) {
			this.directionTable = new List<Vector3>();
		}

		if(this.directionTable.Count == 0) {
			float start_angle = 0;
			float end_angle;
			float angle_per_direction = 45f;

			for(int i = 0; i < 8; ++i) {
				end_angle = start_angle + angle_per_direction;

				directionTable.Add(Quaternion.Euler(0, UnityEngine.Random.Range(start_angle, end_angle), 0) * Vector3.forward);
				start_angle = end_angle;
			}
			directionTable.Add(Vector3.zero);
		}

		int index = UnityEngine.Random.Range(0, this.directionTable.Count);
		Vector3 direction = this.directionTable[index];
		this.directionTable.RemoveAt(index);
		return direction;
	}

	private class GoldSpawnPoint {
		public ItemType itemType;
		public Vector3 position;

		public GoldSpawnPoint(ItemType item_type, Vector3 position) {
			this.itemType = item_type;
			this.position = position;
		}
	}
}
