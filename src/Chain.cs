/*
 * Groups weapons linked into one combo under the weapon that created it, records which players and
 * enemies they hit, and settles rewards once every linked weapon is gone. Weapons join through
 * AddNode and report hits through AddHit. The owning weapon then polls TryDestroy each frame,
 * which returns false while any other node still exists. In adventure games this grants XP and
 * possible item drops unless the owner's own tile was hit. In other game types it raises kill
 * events, or first absorbs the chains of bombs enclosing a trapped victim and returns false so
 * polling continues over the merged chain.
 */
using UnityEngine;
using System.Collections.Generic;

public class Chain 
{
	//
	// ATTRIBUTES
	//
	private HashSet<Player> playerSet;
	/// <summary>
	/// One entry per hit, so the same victim can appear more than once.
	/// </summary>
	private List<Hit> hitTable;
	/// <summary>
	/// Distinct weapons that landed at least one hit.
	/// </summary>
	private List<IWeapon> hitWeaponTable;
	/// <summary>
	/// Tiles spanned by the chain; it starts at 1 for the owner's own tile.
	/// </summary>
	private int tileCount;
	/// <summary>
	/// Set when the owner's own tile is hit; it blocks every adventure reward.
	/// </summary>
	private bool hasFailed;

	//
	// PROPERTIES
	//
	public IWeapon Owner
	{
		get;
		private set;
	}
	public int HitCount
	{
		get { return hitTable == null ? 0 : hitTable.Count; }
	}
	public HashSet<IWeapon> NodeTable
	{
		get;
		private set;
	}
	public int NodeCount
	{
		get { return NodeTable.Count; }
	}


	//
	// METHODS
	//
	public Chain(IWeapon owner)
	{
		Owner = owner;
		tileCount = 1;
		hasFailed = false;
		playerSet = new HashSet<Player>();
		AddPlayer(owner.Owner);

		hitTable = new List<Hit>();
		hitWeaponTable = new List<IWeapon>();
		NodeTable = new HashSet<IWeapon>();
		NodeTable.Add(owner);
	}

	public void AddNode(IWeapon parent, IWeapon child)
	{
		// Add returns false for a weapon already in the chain, so a duplicate changes nothing.
		if(NodeTable.Add(child))
		{
			if (parent != null)
			{
				// Adds the distance along the axis the two weapons share: parent (2,3) and child
				// (2,6) add 3. When x differs, only the x difference is counted.
				if (parent.Tile.x == child.Tile.x)
				{
					tileCount += Mathf.Abs(parent.Tile.y - child.Tile.y);
				}
				else
				{
					tileCount += Mathf.Abs(parent.Tile.x - child.Tile.x);
				}
			}

			NodeTable.Add(child);
			AddPlayer(child.Owner);
		}
	}

	public bool HasNotHitMe(TileBehaviour tile_behaviour)
	{
		if (hitTable != null)
		{
			foreach (var hit in hitTable)
			{
				if (hit.victim == tile_behaviour)
				{
					return false;
				}
			}
		}

		return true;
	}

	public bool AddHit(TileBehaviour tile_behaviour, IWeapon weapon)
	{
		// Hitting the owner marks the chain as failed, but the hit is still recorded when the
		// owner is a Player or Enemy.
		if (tile_behaviour == Owner.Owner)
		{
			hasFailed = true;
		}

		// Hits on other tile kinds return false and are not recorded.
		if (tile_behaviour is Player || tile_behaviour is Enemy)
		{
			hitTable.Add(new Hit(tile_behaviour, weapon));

			if (!hitWeaponTable.Contains(weapon))
			{
				hitWeaponTable.Add(weapon);
			}
			return true;
		}

		return false;
	}

	public int GetEnemyHitCount()
	{
		// Counts distinct enemies: hits on E1, E1, E2 and a player give 2.
		Enemy enemy;
		List<Enemy> enemy_list = new List<Enemy>();
		foreach (var hit in hitTable)
		{
			enemy = hit.victim as Enemy;
			if (enemy == null || enemy_list.Contains(enemy))
			{
				continue;
			}

			enemy_list.Add(enemy);
		}

		return enemy_list.Count;
	}

	public bool TryDestroy()
	{
		if(!AreChildrenDestroyed(Owner))
		{
			return false;
		}

		// Adventure games always return true after the reward; other types return false while
		// HandleBattleReward is still merging chains.
		switch(GameManager.Instance.GameType)
		{
		case GameType.Adventure:
			HandleAdventureReward();
			break;
		default:
			return HandleBattleReward();
		}

		return true;
	}

	private void AddPlayer(TileBehaviour tile_behaviour)
	{
		var player = tile_behaviour as Player;

		if (player == null)
		{
			return;
		}

		playerSet.Add(player);
	}

	private void HandleAdventureReward()
	{
		if (!hasFailed)
		{
			var player = Owner.Owner as Player;

			new ChainEvent(this).Dispatch();

			RewardXP(player);
		}
	}

	private void RewardItem(Player player)
	{
		// The drop tile is picked first, at one of the weapons that hit.
		Point point = hitWeaponTable[Random.Range(0, hitWeaponTable.Count)].Tile;

		// Checked in this order, so 4 weapons with 5 hits take this random branch and not the
		// refill. With an empty Special the odds are 85% gold and 15% health restore; otherwise
		// they are 25% gold, 60% mana and 15% restore.
		if (hitWeaponTable.Count == 2 || hitTable.Count > 3)
		{
			int random = Random.Range(0, 100);
			if (LevelManager.Instance.Player.Data.Special.IsEmpty)
			{
				if (random < 85)
				{
					SpawnItem(ItemType.GOLD, Owner.Owner.Room, 
					          point);
				}
				else
				{
					SpawnItem(ItemType.HEALTH_RESTORE, Owner.Owner.Room, 
					          point);
				}
			}
			else if (random < 25)
			{
				SpawnItem(ItemType.GOLD, Owner.Owner.Room, 
				          point);
			}
			else if (random < 85)
			{
				SpawnItem(ItemType.MANA, Owner.Owner.Room, 
				          point);
			}
			else
			{
				SpawnItem(ItemType.HEALTH_RESTORE, Owner.Owner.Room, 
				          point);
			}
		}
		else if (hitWeaponTable.Count == 3)
		{
			SpawnItem(ItemType.HEALTH_RESTORE, Owner.Owner.Room, 
			          point);
		}
		else if (hitWeaponTable.Count >= 4)
		{
			SpawnItem(ItemType.HEALTH_REFILL, Owner.Owner.Room, 
			          point);
		}
	}

	private void RewardXP(Player player)
	{
		//Reward experience based on # of combos in chain
		int rewardXP = 0;

		// Remove the enemies that survived
		for (int i = 0 ; i < hitTable.Count; i++)
		{
			// Removes victims that are still alive, and every FirePatch, from hitTable itself, so
			// HitCount later counts only kills. The i-- makes up for the index shift caused by the
			// removal.
			if (hitTable[i].victim is Enemy)
			{
				Enemy enemy = hitTable[i].victim as Enemy;
				if (enemy is FirePatch || enemy.CurrentHealth > 0)
				{
					hitTable.Remove(hitTable[i]);
					i--;
				}
			}
		}


		// Needs at least two kills, or one kill made with two or more weapons.
		if ((hitTable.Count < 2 && hitWeaponTable.Count < 2) || hitTable.Count == 0)
		{
			return;
		}

		// Works out to 4 × (kills − 1) × max(1, ceil(weapons / 2)): 3 kills with 3 weapons give 8
		// × 2 = 16, and 1 kill with 2 weapons gives 0.
		rewardXP = (Mathf.Max(new int[] {4 * (hitTable.Count - 1)}) * 
		            Mathf.Max(1, 
		          	  Mathf.CeilToInt(1 + ((.5f * hitWeaponTable.Count) - 1))));

		//If the player is null, the level's player is rewarded.
		if (player == null)
		{
			player = LevelManager.Instance.Player;
		}

		rewardXP = AdventureData.Instance.ApplyComboBonus(rewardXP);

		//XP
		player.Data.IncreaseValue(PropertyType.XP, rewardXP);

		// The integer roll is 3 to 22, so a reward of 16 drops an item when the roll is 3 to 15,
		// which is 13 of the 20 values.
		if (Random.Range(3, 23) < rewardXP)//Health refill or mana spawn
		{
			if (Owner == null || 
			    Owner.Owner == null ||
			    Owner.Owner.Room == null ||
			    hitWeaponTable == null ||
			    hitWeaponTable.Count == 0) 
			{
				return;
			}

			if (Random.Range(0, 100) < 50)
			{
				SpawnItem(ItemType.HEALTH_REFILL, Owner.Owner.Room, 
				          hitWeaponTable[Random.Range(0, hitWeaponTable.Count)].Tile);
			} 
			else
			{
				SpawnItem(ItemType.MANA, Owner.Owner.Room, 
				          hitWeaponTable[Random.Range(0, hitWeaponTable.Count)].Tile);
			}

		}

		// Runs only when more than one kill is left after pruning.
		if (player != null && HitCount > 1)
		{
			player.HandleCombo(this, rewardXP);
		}
		
	}

	private bool HandleBattleReward()
	{
		int count = 0;

		foreach (var hit in hitTable)
		{
			var player = hit.victim as Player;
			if (player == null)
			{
				continue;
			}

			// Remove succeeds only for a victim that owns a node in this chain, so playerSet ends
			// up holding the owners who were not hit.
			if (playerSet.Remove(player) && player.IsTrapped)
			{
				foreach (var bomb in player.EnclosingBombs)
				{
					// Skips destroyed bombs, the victim's own bombs and bombs already in this
					// chain.
					if (bomb.ItIsDestroyed || bomb.Owner == player || bomb.Chain == this)
					{
						continue;
					}

					foreach (var bomb_hit in bomb.Chain.hitTable)
					{
						hitTable.Add(bomb_hit);
					}

					foreach (var weapon in bomb.Chain.NodeTable)
					{
						// A null parent leaves tileCount unchanged. Setting Chain makes the
						// absorbed weapons report to this chain from now on.
						AddNode(null, weapon);
						weapon.Chain = this;
					}
				}

				// Returning false keeps the owner polling. Because the victim was removed from
				// playerSet, the next poll does not merge for that player again.
				return false;
			}

			count++;
		}

		var settings = 
		(GameManager.Instance.GameTypeManager as BattleManager).Settings;
		var credited_victims = new HashSet<Player>();
		switch (settings.gameType)
		{
		case BattleMode.DeathMatch:
			// Example: owners {A, B}, with A and C killed. A leaves playerSet, so B is credited
			// with killing both A and C.
			if (count == 0 || playerSet.Count == 0)
			{
				break;
			}

			foreach (var hit in hitTable)
			{
				var player = hit.victim as Player;
				// credited_victims makes sure each dead player is reported only once, even with
				// several hits.
				if (player == null || player.IsAlive || !credited_victims.Add(player))
				{
					continue;
				}

				foreach (var winner in playerSet)
				{
					GameManager.Instance.HandleGameEvent(
						GameEventType.PLAYER_KILLED, 
						new PlayerEventMessage(hit.victim as Player, winner));
				}
			}
			break;
		case BattleMode.LastManStanding:
			foreach (var hit in hitTable)
			{
				var player = hit.victim as Player;
				if (player == null || player.IsAlive || !credited_victims.Add(player))
				{
					continue;
				}

				// Last Man Standing reports each death with no killer.
				GameManager.Instance.HandleGameEvent(
					GameEventType.PLAYER_KILLED, 
					new PlayerEventMessage(hit.victim as Player, null));
			}
			break;
		}

		return true;
	}

	private bool AreChildrenDestroyed(IWeapon parent)
	{
		foreach (var child in NodeTable)
		{
			// The owner is still alive while it polls, so it is excluded from the check.
			if (child == Owner)
			{
				continue;
			}

			if (!child.ItIsDestroyed)
			{
				return false;
			}
		}


		return true;
	}

	internal struct Hit
	{
		internal TileBehaviour victim;
		internal IWeapon inflictor;

		internal Hit(TileBehaviour victim, IWeapon inflictor)
		{
			this.victim = victim;
			this.inflictor = inflictor;
		}
	}

	private void SpawnItem(ItemType item_type, Room room, Point tile)
	{
		if (item_type == ItemType.GOLD)
		{
			// Gold amounts run from 10 to 29 and mana from 16 to 34, because the integer maximum
			// is exclusive. Each spawner is initialized, spawned at once and then registered with
			// the room.
			GoldSpawner gold_spawner = new GoldSpawner(Random.Range(10,30), tile);
			gold_spawner.Initialize(room);
			gold_spawner.Spawn(room, null);
			room.AddSpawner(gold_spawner);
		}
		else if (item_type == ItemType.MANA)
		{
			ManaSpawner gold_spawner = new ManaSpawner(Random.Range(16,35), tile);
			gold_spawner.Initialize(room);
			gold_spawner.Spawn(room, null);
			room.AddSpawner(gold_spawner);
		}
		else
		{
			PickupSpawner item_spawner = new PickupSpawner(item_type, tile);
			item_spawner.Initialize(room);
			item_spawner.Spawn(room, null);
			room.AddSpawner(item_spawner);
		}
	}
}
