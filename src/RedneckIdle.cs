using Utility.Audio;

/// <summary>
/// The redneck sleeps where it stands. RedneckStateBase wakes it for a blast nearby or the player
/// in view.
/// </summary>
public class RedneckIdle : RedneckStateBase
{
	public override void Enter()
	{
		base.Enter();
		Context.StopMovement();
		// The RedneckIdle clip is the sleeping one; RedneckStateBase checks for it before it plays
		// the wake-up.
		Context.ChangeAnimationState("Idle");
		AudioManager.Instance.Play(AudioTrigger.REDNECK_IDLE, Context.transform.position);
	}
}
