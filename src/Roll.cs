/*
 * A dodge roll in the facing direction, lasting as long as the roll animation clip. While it runs,
 * movement is disabled and the player is invulnerable. Each frame the player moves at normal speed
 * if the next tile can be walked on. If that tile is blocked, the player only slides back toward
 * the centre of the current tile, without overshooting it.
 */
using System.Collections;
using Fx;
using UnityEngine;
using Utility.Audio;

public class Roll : ActiveItem
{
	/// <summary>
	/// Set while the roll coroutine runs, so a second use does not start another roll.
	/// </summary>
	private bool isRolling;

	protected override bool UseInternal(Player player)
	{
		if (isRolling == false)
		{
			AudioManager.Instance.Play(AudioTrigger.ABILITY_ROLL);
			player.DisableMovement(Player.InputFlags.All, false);
			player.isInvulnerable = true;
			isRolling = true;
			player.StartCoroutine(RollRoutine(player));
		}

		return true;
	}

	private IEnumerator RollRoutine(Player player)
	{
		SimpleAnimatorController animator = player.animator;
		player.ChangeAnimationState("Roll", player.GetDirection());
		// Position is tracked locally and written back each frame, rather than being re-read from
		// the transform.
		Vector3 position = player.transform.position;
		Vector3 direction = new Vector3(player.GetDirection().x, 0, player.GetDirection().y);
		float time = 0;

		while (time < animator.CurrentAnimationClip.length)
		{
			// The next tile and the current tile centre are sampled before yielding, so they
			// reflect the previous frame.
			Point target_tile = player.Tile + player.GetDirection();
			Vector3 tile_position = new Vector3(player.Tile.x, 0, player.Tile.y);
			yield return null;
			time += Time.deltaTime;

            Vector3 movement;

			if (player.IsTraversable(target_tile) == true)
			{
				movement = direction * player.Data.Speed.ToMetersPerSecond() * Time.deltaTime;
			}
			else if ((direction.x < 0 && position.x > tile_position.x) || (direction.x > 0 && position.x < tile_position.x) || (direction.z < 0 && position.z > tile_position.z) || (direction.z > 0 && position.z < tile_position.z))
			{
				movement = direction * ((int)(Property)player.Data.Speed / 100) * Time.deltaTime;
				Vector3 x = tile_position - position;

				// Clamps the last step to the remaining distance, so the player stops exactly on
				// the centre.
				if (x.sqrMagnitude < movement.sqrMagnitude)
				{
					movement = x;
				}
			}
			else
			{
				// Blocked and already centred: this frame adds no movement, but time keeps
				// running.
				continue;
			}

			position += movement;
			player.transform.position = position;
		}

		player.isInvulnerable = false;
		isRolling = false;
		player.ReactivateMovement();
	}
}
