using System.Collections;
using UnityEngine;
using Utility.Audio;

/// <summary>
/// Dash state: the wolf growls at the player, then runs along the lane towards them at dashSpeed
/// until something stops it, and idles facing the way it ran.
/// </summary>
public class WolfDash : EnemyState<Wolf>
{
	private Point direction;
	private bool isDashing;
	private IEnumerator routine;

	public override void Enter()
	{
		Context.StopMovement();
		this.isDashing = false;
		this.direction = Context.GetTileDirectionOnSameLane(Context.Player.Tile);

		this.routine = DashRoutine();
		Context.StartCoroutine(this.routine);
	}

	private IEnumerator DashRoutine()
	{
		AudioManager.Instance.Play(AudioTrigger.WOLF_SPOT_PLAYER, Context.transform.position);
		yield return Context.StartCoroutine(SpotPlayer());

		AudioManager.Instance.Play(AudioTrigger.WOLF_DASH, Context.transform.position);
		this.routine = null;

		if (Context.MoveInDirection(this.direction, Context.dashSpeed, "Dash"))
		{
			this.isDashing = true;
		}
		else
		{
			ChangeState(new WolfIdle(this.direction));
		}
	}

	public override void Update()
	{
		// The dash ends where the lane is blocked.
		if (this.isDashing && Context.Movement == Enemy.MovementState.Stop)
		{
			ChangeState(new WolfIdle(this.direction));
		}
	}

	public override void Exit()
	{
		if (this.routine != null)
		{
			Context.StopCoroutine(this.routine);
			this.routine = null;
		}
		Context.StopMovement();
	}
}
