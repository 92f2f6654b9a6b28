/// <summary>
/// Walks a random number of tiles, then idles. When the player is seen on the lane the native
/// chooses an action (throw, guard or flee) instead.
/// </summary>
public class TomahawkNativeRoam : EnemyState<TomahawkNative>
{
	public override void Enter()
	{
		Context.ResetTilesToWalk();

		if (!Context.RoamRandomly("Walk"))
		{
			ChangeState(new TomahawkNativeIdle());
		}
	}

	public override void Update()
	{
		// CanChooseAction forces the next state itself, so true means this state was left.
		if (Context.IsOnSameLane(Context.Player.Tile, Context.viewRange) && Context.CanChooseAction())
		{
			return;
		}

		// When a walk ends, start another unless the tile budget is spent.
		if (Context.Movement == Enemy.MovementState.Idle)
		{
			if (Context.tilesToWalk <= 0 || !Context.RoamRandomly("Walk"))
			{
				ChangeState(new TomahawkNativeIdle());
			}
		}
	}

	public override void Exit()
	{
	}
}
