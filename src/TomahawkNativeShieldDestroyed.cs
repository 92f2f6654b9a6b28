using System.Collections;
using UnityEngine;

/// <summary>
/// The last hit breaks the shield: the native plays the break, goes on without a shield (its
/// enemy name and flame blocking follow), and flees.
/// </summary>
public class TomahawkNativeShieldDestroyed : EnemyState<TomahawkNative>
{
	private IEnumerator routine;

	public override void Enter()
	{
		Context.StopMovement();
		Context.isShielding = false;
		Context.hasShield = false;
		Context.cameraShake.Shake(0.15f);
		Context.ChangeAnimationState("ShieldDestroyed");

		this.routine = BreakRoutine();
		Context.StartCoroutine(this.routine);
	}

	private IEnumerator BreakRoutine()
	{
		yield return new WaitForSeconds(Context.animator.CurrentAnimationClip.length);
		Context.SetHasShield(false);
		this.routine = null;
		ChangeState(new TomahawkNativeFlee());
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
			Context.SetHasShield(false);
		}
	}
}
