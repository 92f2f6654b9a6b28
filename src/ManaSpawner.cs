/*
 * Turns a mana value into large, medium and small pickups around a tile and restores pickups that
 * were destroyed. Initialize fills the spawn list only if it is null. Spawn places every entry in
 * a single call and then empties the list, and OnManaPickupDestroyed rebuilds it from each
 * destroyed pickup's type and position. When the last spawned pickup is disposed, the spawner asks
 * its room to remove it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ManaSpawner : ISpawner {

	private int valueToSpawn;
	private Point tile;
	private List<ManaSpawnPoint> manaToSpawn;
	private List<Pickup> spawnedMana;
	private List<Vector3> directionTable;
	private bool itIsRespawn;
	public bool onlySpawnCoins = false;
	public float speedVertical = 4.5f;
	public float gravity = 15f;
	public float speedHorizontal = 0.5f;
	public float horizontalDrag = 0.5f;
	public float spawnZOffset = 0.15f;
	public float randomSpawnRange = 0.2f;

	public ManaSpawner(int value_to_spawn, Point tile) {
		this.valueToSpawn = value_to_spawn;
		this.tile = tile;
	}

	public bool ItIsEnemySpawner {
		get {
			return false;
		}
	}

	public void Initialize(Room room) {
		if(this.manaToSpawn == null) {
			this.manaToSpawn = new List<ManaSpawnPoint>();

			int value_to_spawn = this.valueToSpawn;

			if(!this.onlySpawnCoins) {
				// Large counts 25, medium 5 and small 1. For 17 that gives 3 medium and 2 small,
				// and with onlySpawnCoins set it gives 17 small.
				this.InitializeSpawnTable(this.manaToSpawn, ItemType.MANA_LARGE, 25, ref value_to_spawn);
				this.InitializeSpawnTable(this.manaToSpawn, ItemType.MANA_MEDIUM, 5, ref value_to_spawn);
			}
			this.InitializeSpawnTable(this.manaToSpawn, ItemType.MANA_SMALL, 1, ref value_to_spawn);
			this.itIsRespawn = false;
		}
	}

	private void InitializeSpawnTable(List<ManaSpawnPoint> spawn_table, ItemType item_type, int item_value, ref int value_to_spawn) {
		// Division yields how many of this item fit, and the remainder becomes the value left for
		// smaller items.
		int amount_to_spawn = (int)(value_to_spawn / item_value);
		value_to_spawn = value_to_spawn % item_value;

		for(int i = 0; i < amount_to_spawn; ++i) {
			spawn_table.Add(new ManaSpawnPoint(item_type, Vector3.zero));
		}
	}

	public void Spawn(Room room, Transform transform) {
		this.spawnedMana = new List<Pickup>();

		// The list stays null after a spawn until some pickup is destroyed, so a repeat call with
		// nothing lost only logs a warning.
		if(this.manaToSpawn == null) {
			Debug.LogWarning("Warning ManaSpawner with no mana left is trying to spawn");
			return;
		}

		foreach(ManaSpawnPoint mana_pickup_to_spawn in this.manaToSpawn) {
			Pickup mana_pickup = ItemManager.Instance.GetItemPickup(mana_pickup_to_spawn.itemType, true);

			mana_pickup.Initialize(room, this.tile);

			// A respawn puts each pickup back where it was destroyed, with no spawn effect.
			if(this.itIsRespawn) {
				mana_pickup.transform.position = mana_pickup_to_spawn.position;
			}
			else {
				ItemSpawnEffect spawn_effect = mana_pickup.SpawnEffect;
				SpriteRenderer sprite = mana_pickup.GetComponentInChildren<SpriteRenderer>();

				if(spawn_effect != null) {
					// On this path, a fresh pickup is moved onto the tile only when it has a spawn
					// effect. Grid y maps to world z.
					mana_pickup.transform.position = new Vector3(tile.x, 0, tile.y);
					// Each speed is drawn within plus or minus randomSpawnRange of its base, which
					// is 20 percent by default.
					spawn_effect.speedY = UnityEngine.Random.Range(speedVertical * (1 - randomSpawnRange), speedVertical * (1 + randomSpawnRange));
					spawn_effect.gravity = gravity;
					spawn_effect.direction = this.GetDirection();
					spawn_effect.directionalSpeed = UnityEngine.Random.Range(speedHorizontal * (1 - randomSpawnRange), speedHorizontal * (1 + randomSpawnRange));
					spawn_effect.directionalDrag = horizontalDrag;
					spawn_effect.enabled = true;
				}
			}

			mana_pickup.onDispose.AddListener(this.OnManaPickup);
			mana_pickup.onDestroy.AddListener(this.OnManaPickupDestroyed);

			this.spawnedMana.Add(mana_pickup);
		}

		manaToSpawn.Clear();
		manaToSpawn = null;

		this.itIsRespawn = true;
	}

	private void OnManaPickup(TileBehaviour sender) {
		this.spawnedMana.Remove(sender as Pickup);

		if(this.spawnedMana.Count == 0) {
			sender.Room.RemoveSpawner(this);
		}
	}

	private void OnManaPickupDestroyed(TileBehaviour sender) {
		Pickup pickup = sender as Pickup;
		if(pickup != null) {
			if(this.manaToSpawn == null) {
				this.manaToSpawn = new List<ManaSpawnPoint>();
			}

			manaToSpawn.Add(new ManaSpawnPoint(pickup.item.itemType, pickup.transform.position));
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
		// Deals directions from a nine-entry deck: eight random angles, one per 45-degree sector,
		// plus a zero vector. Each direction is removed once used, and the deck is refilled when
		// it runs out.
		if(this.directionTable == null) {
			this.directionTable = new List<Vector3>();
		}

		if(this.directionTable.Count == 0) {
			float start_angle = 0;
			float end_angle;
			float angle_per_direction = 45f;

			for(int i = 0; i < 8; ++i) {
				end_angle = start_angle + angle_per_direction;

				this.directionTable.Add(Quaternion.Euler(0, UnityEngine.Random.Range(start_angle, end_angle), 0) * Vector3.forward);
				start_angle = end_angle;
			}
			this.directionTable.Add(Vector3.zero);
		}

		int index = UnityEngine.Random.Range(0, this.directionTable.Count);
		Vector3 direction = this.directionTable[index];
		this.directionTable.RemoveAt(index);
		return direction;
	}

	private class ManaSpawnPoint {
		public ItemType itemType;
		public Vector3 position;

		public ManaSpawnPoint(ItemType item_type, Vector3 position) {
			this.itemType = item_type;
			this.position = position;
		}
	}
}
