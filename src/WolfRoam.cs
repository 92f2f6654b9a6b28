/// <summary>
/// Moves the wolf on random walks. It switches to dash when the player is seen ahead, to a jump
/// when stopped before a jumpable wall, and to idle when the walk budget runs out or no route is
/// found.
/// </summary>
public class WolfRoam : EnemyState<Wolf> {

	public WolfRoam()
	{
		
	}

	public override void Enter()
	{
		Context.ResetTilesToWalk ();

		if (!Context.RoamRandomly ("Walk"))
		{
			ChangeState (new WolfIdle ());
		}
		
	}

	public override void Update()
	{
		//prevent roaming while jumping
		if (Context.isJumping) 
		{
			Context.tilesToWalk = 0;
			return;
		}

		if (Context.IsVisible (Context.Player.Tile, Context.MovementDirection, Context.viewRange)) 
		{
			ChangeState (new WolfDash ());
			return;
		}

		if (Context.Movement == Enemy.MovementState.Stop) 
		{
			if (Context.TryJumping()) 
			{
				ChangeState (new WolfJump (Context.MovementDirection));
			}
			else if (Context.tilesToWalk <= 0)
			{
				// This idle keeps facing the last movement direction, while the no-argument idle
				// faces down.
				ChangeState (new WolfIdle (Context.MovementDirection));
			}
			else if (!Context.RoamRandomly ("Walk"))
			{
				ChangeState (new WolfIdle ());
			}
		}
	}

	public override void Exit()
	{
		
	}

}
