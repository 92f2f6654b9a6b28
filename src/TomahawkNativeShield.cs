using System.Collections;
using UnityEngine;

/// <summary>
/// The native stands behind its shield, facing direction, for shieldCooldDown seconds; only hits
/// from that side are blocked meanwhile. Then it idles.
/// </summary>
public class TomahawkNativeShield : EnemyState<TomahawkNative>
{
	private Point direction;
	private IEnumerator routine;

	public TomahawkNativeShield(Point direction)
	{
		this.direction = direction;
	}

	public override void Enter()
	{
		Context.StopMovement();
		Context.isShielding = true;
		Context.shieldDirection = new Point(this.direction);
		Context.ChangeAnimationState("Shield", this.direction);

		this.routine = ShieldRoutine();
		Context.StartCoroutine(this.routine);
	}

	private IEnumerator ShieldRoutine()
	{
		yield return new WaitForSeconds(Context.shieldCooldDown);
		this.routine = null;
		ChangeState(new TomahawkNativeIdle());
	}

	public override void Update()
	{
	}

	public override void Exit()
	{
		if (this.routine != null)
		{
			Context.StopCoroutine(this.routine);
			this.routine = null;
		}
		Context.isShielding = false;
	}
}
