/*
 * Throws a molotov after an aiming phase driven by holding the bomb button. A target mark starts
 * two tiles ahead and steps one tile further each interval. The interval shortens as it goes, and
 * stepping stops after maxTileRange steps. On release, the throw animations play and the molotov
 * is spawned flying toward the marked tile. Movement is locked for the whole sequence, and
 * isThrowing blocks overlapping throws.
 */
using System.Collections;
using Fx;
using UnityEngine;
using Utility.Audio;

public class Molotovs : ActiveItem
{
	public Molotov molotovPrefab;
	public int maxTileRange;
	private bool isThrowing;
	public GameObject visualTargetPrefab;

	/// <summary>
	/// Clears the flag, so a throw cut off before finishing does not block the item once it is
	/// re-enabled.
	/// </summary>
	private void OnEnable()
	{
		isThrowing = false;
	}

	protected override bool UseInternal(Player player)
	{
		if (isThrowing == false)
		{
			isThrowing = true;
			player.DisableMovement(Player.InputFlags.All, true);
			player.StartCoroutine(Throw(player));

            return true;
		}

        return false;
	}

	private IEnumerator Throw(Player player)
	{
		float target_shift_interval = 0.1f;
		float current_target_shift_time = 0.0f;
		int current_target_offset = 0;
		Point target_tile = player.Tile;
		Point player_direction = player.GetDirection();

		// Aiming starts two tiles ahead in the facing direction, so the farthest target is 2 +
		// maxTileRange tiles away.
		target_tile += player_direction * 2;
		GameObject visual_target = CreateTargetMark(player, target_tile);

		player.ChangeAnimationState("ThrowAim", player.GetDirection());

		// Releasing the button or reaching maxTileRange steps ends aiming.
		while (player.PlayerActions.UseBombIsPressed == true && current_target_offset < maxTileRange)
		{
			current_target_shift_time += Time.deltaTime;

			if(current_target_shift_time >= target_shift_interval)
			{
				target_tile += player_direction;
				AudioManager.Instance.Play(AudioTrigger.MOLOTOV_TARGET);
				visual_target.transform.position = new Vector3(target_tile.x, 0.5f, target_tile.y);

				current_target_offset += 1;
				current_target_shift_time = 0.0f;
				// Each step cuts the interval by 7.5% while it is above 0.075 seconds. From 0.1 it
				// goes 0.0925, about 0.0856, 0.0791 and 0.0732, then stays there.
				if(target_shift_interval > 0.075f)
				{
					target_shift_interval -= target_shift_interval * 0.075f;
				}
			}

			yield return null;
		}

		// Waits out the rest of the current interval before the throw starts.
		yield return new WaitForSeconds(target_shift_interval - current_target_shift_time);

		Destroy(visual_target);

		player.ChangeAnimationState("ThrowStart", player.GetDirection());
		// Each wait lasts the length of the clip that ChangeAnimationState has just made current.
		yield return new WaitForSeconds(player.animator.CurrentAnimationClip.length);

		player.ChangeAnimationState("ThrowEnd", player.GetDirection());
		SpawnMolotov(player, target_tile, player_direction);
        yield return new WaitForSeconds(player.animator.CurrentAnimationClip.length);

		player.ChangeAnimationState("Idle", player.GetDirection());
		player.ReactivateMovement();
		isThrowing = false;
	}

	private GameObject CreateTargetMark(Player player, Point target_tile)
	{
		GameObject visual_target = Instantiate(visualTargetPrefab, player.playerMuzzle.transform.position, player.transform.rotation);
		// Parented to the player, so it is removed along with the player.
		visual_target.transform.parent = player.transform;
		visual_target.transform.position = new Vector3(target_tile.x, 0.6f, target_tile.y);

		return visual_target;
	}

	private void SpawnMolotov(Player player, Point target_tile, Point initial_direction)
	{	
		// Skips the spawn when the player component was disabled during the throw animations.
		if (player.enabled == true)
		{
			Molotov new_molotov = Instantiate(molotovPrefab, player.transform.position, Quaternion.identity);
			// Starts from the player's tile with the player's flame count, then flies in the
			// aiming direction toward the marked tile.
			new_molotov.Initialize(player, player.Tile, (int)player.Data.Bomb.FlameCount);
			new_molotov.direction = initial_direction;
			new_molotov.TargetTile = target_tile;
			AudioManager.Instance.Play(AudioTrigger.MOLOTOV_USE);
		}
	}
}
