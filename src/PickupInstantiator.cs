/*
 * Turns the disposal of a tile object into an item drop. When its TileBehaviour is disposed, a
 * gold, mana or single-item spawner is built, initialized, spawned and registered with the room.
 */
using UnityEngine;

[RequireComponent(typeof(TileBehaviour))]
public class PickupInstantiator : MonoBehaviour {

	private TileBehaviour tileBehaviour = null;
	private ItemType itemToSpawn;

	//MonoBehaviour

	public void Start() {
		// Initialize must run before Start, otherwise the component removes itself.
		if(this.tileBehaviour == null) {
			Destroy(this);
		}
	}

	//Util

	public void Initialize(ItemType item_to_spawn) {
		this.tileBehaviour = this.GetComponent<TileBehaviour>();
		this.tileBehaviour.onDispose.AddListener(this.OnDispose);
		this.itemToSpawn = item_to_spawn;
	}

	private void OnDispose(TileBehaviour sender) {
		// Unsubscribing first makes the drop happen at most once per Initialize.
		sender.onDispose.RemoveListener(this.OnDispose);

		ISpawner item_spawner;
		switch(this.itemToSpawn) {
			case ItemType.GOLD:
				// Gold values run from 3 to 99 and mana values from 5 to 24, because the upper
				// bound is excluded.
				item_spawner = new GoldSpawner(UnityEngine.Random.Range(3, 100), sender.Tile);
				break;
			case ItemType.MANA:
				item_spawner = new ManaSpawner(UnityEngine.Random.Range(5, 25), sender.Tile);
				break;
			default:
				item_spawner = new PickupSpawner(this.itemToSpawn, sender.Tile);
				break;
		}

		item_spawner.Initialize(sender.Room);
		item_spawner.Spawn(sender.Room, null);
		sender.Room.AddSpawner(item_spawner);
	}
}
