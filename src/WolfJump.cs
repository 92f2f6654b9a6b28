using System.Collections;
using UnityEngine;
using Utility.Audio;

/// <summary>
/// Jump state: moves the wolf two tiles along one axis over a wall, then returns to idle.
/// </summary>
public class WolfJump : EnemyState<Wolf>
{
	private Point jumpDirection;
	private Point target;

	public WolfJump(Point direction)
	{
		jumpDirection = direction;
	}

	public override void Enter ()
	{
		//even though there is a check if there is a jumpable wall there, 
		//could happen there is something directly after the wall
		target = Context.Tile + jumpDirection * 2;

		// The direction is recomputed from the target and handed to WolfIdle after landing, so the
		// wolf faces the way it jumped.
		jumpDirection = Context.GetTileDirectionOnSameLane (target);

		Context.StartCoroutine (JumpRoutine ());
	}

	private IEnumerator JumpRoutine ()
	{
		//wait one frame before starting jump motion to prevent unity from complaining
		//that position can only be set once per frame
		yield return null;

		Vector3 start_pos = new Vector3 (Context.Tile.x, 0f, Context.Tile.y);
		Vector3 target_pos = new Vector3 (target.x, 0f, target.y);
		// The jump time scales with distance. For example, 2 tiles at jumpSpeed 4 take 0.5
		// seconds.
		float duration = Vector3.Distance (start_pos, target_pos) / Context.jumpSpeed;
		float time = 0;

		// Idle and roam check this flag and hold their own logic until the jump ends.
		Context.isJumping = true;

		Utility.Audio.AudioManager.Instance.Play (AudioTrigger.WOLF_JUMP);

		Context.ChangeAnimationState ("Jump", Context.GetTileDirectionOnSameLane (target));

		LevelManager.Instance.OnTileEvent (TileEventType.WOLF_JUMP, Context);

		//jump loop going from one position to the next
		while (Vector3.Distance (Context.transform.position, target_pos) > 0.1f) 
		{
			yield return 0;
			time += Time.deltaTime;

			// Lerp clamps t at 1, so the position reaches the target and the 0.1 distance check
			// ends the loop.
			Context.transform.position = Vector3.Lerp (start_pos, target_pos, time / duration);
		}

		Context.isJumping = false;

		ChangeState (new WolfIdle (jumpDirection));
	}

	public override void Update ()
	{
		
	}

	public override void Exit ()
	{
		
	}
}
