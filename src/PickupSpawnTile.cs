/*
 * Runs a pickup spawner tile. SpawnItem accepts one item when no pickup exists and none is
 * pending, then plays the spawn animation, whose event creates the pickup through a PickupSpawner
 * that is registered with the room. When that pickup is disposed, the tile waits coolDown seconds
 * and raises OnPickup. Every frame it also overrides its own grid entry from PICKUP_SPAWN to
 * FLOOR.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class PickupSpawnTile : TileGridBehaviour
{

	public class PickupSpawnEvent : UnityEvent<PickupSpawnTile>
	{

	}

	public PickupSpawnEvent OnPickup { get; private set; }
	public PickupSpawnEvent OnPickupDestroyed { get; private set; }

	private ItemType itemToSpawn;
	public Pickup pickup;
	private SimpleAnimatorController animatorController;

	public float coolDown = 2.5f;

	public override void Initialize (TileGrid tile_grid, Point tile)
	{
		base.Initialize (tile_grid, tile);

		itemToSpawn = ItemType.NONE;
		OnPickup = new PickupSpawnEvent ();
		OnPickupDestroyed = new PickupSpawnEvent ();
		animatorController = GetComponent<SimpleAnimatorController> ();

		GameManager.Instance.HandleGameEvent (GameEventType.BATTLE_REGISTER_SPAWNER, new GameEventMessage (gameObject));
	}

	void Update ()
	{
		if (this.GetTileType () == TileType.PICKUP_SPAWN) {
			OverrideTileType (TileType.FLOOR);
		}

	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();

		OnPickup.RemoveAllListeners ();
		OnPickupDestroyed.RemoveAllListeners ();
	}

	public bool SpawnItem (ItemType item_type)
	{
		// Both checks keep one item at a time: itemToSpawn stays set until the spawn animation
		// ends, so a second request during the animation returns false.
		if (pickup == null && itemToSpawn == ItemType.NONE) {
			itemToSpawn = item_type;

			StartCoroutine (SpawnAnimationRoutine ());

			return true;
		}

		return false;
	}
	//Animation Event
	public void AnimationSpawnEvent ()
	{
		// itemToSpawn is cleared when the animation routine finishes, so an event fired after that
		// creates nothing.
		if (itemToSpawn == ItemType.NONE) {
			return;
		}
		PickupSpawner spawner = new PickupSpawner (itemToSpawn, Tile);

		spawner.Initialize (Room);

		spawner.Spawn (Room, null);
		pickup = spawner.Instance;
		pickup.onDispose.AddListener (OnPickupDisposed);

		Room.AddSpawner (spawner);
	}

	private IEnumerator SpawnAnimationRoutine ()
	{
		animatorController.Play ("pickup_spawner_spawn");
		yield return new WaitForSeconds (animatorController.CurrentAnimationClip.length);
        animatorController.Play("pickup_spawner_idle");
        itemToSpawn = ItemType.NONE;

	}

	private void OnPickupDisposed (TileBehaviour sender)
	{
		sender.onDispose.RemoveListener (OnPickupDisposed);
		pickup = null;
		StartCoroutine (CoolDown ());
	}
		

	private IEnumerator CoolDown ()
	{
		yield return new WaitForSeconds (coolDown);
		OnPickup.Invoke (this);
	}
}
