/// <summary>
/// The redneck walks to investigateTile, then goes back to its idle tile. RedneckStateBase still
/// shoots when the player comes into view on the way.
/// </summary>
public class RedneckInvestigate : RedneckStateBase
{
	public override void Enter()
	{
		base.Enter();
		// Nothing to walk to when the tile is unreachable or already reached.
		if (!Context.MoveToTile(Context.investigateTile, Context.speed, "Walk"))
		{
			ChangeState(new RedneckReturnToIdle());
		}
	}

	public override void Update()
	{
		if (Context.Movement == Enemy.MovementState.Idle)
		{
			ChangeState(new RedneckReturnToIdle());
			return;
		}

		base.Update();
	}
}
