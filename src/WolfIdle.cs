using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Idle state: faces a direction, waits a random time, then roams or jumps a wall. It switches to
/// dash as soon as the player is in view.
/// </summary>
public class WolfIdle : State<Wolf>
{
	private float duration;
	private Point idleDirection;
	private Point chosenJumpDirection;

	//constructor for when wolf wakes up from jump
	public WolfIdle(Point direction)
	{
		// Direction the wolf faced when it landed, so it keeps facing the same way after the jump.
		idleDirection = direction;
	}

	//constructor for play idle at start of scene
	public WolfIdle()
	{
		// (0,0) marks the first idle of the scene; Enter maps it to facing down.
		idleDirection = new Point(0,0);
	}

	public override void Enter ()
	{
		if (Context.IsVisible (Context.Player.Tile, Context.viewRange)) 
		{
			ChangeState (new WolfDash ());
		}

		if (idleDirection != new Point (0, 0)) 
		{
			Context.ChangeAnimationState ("Idle", idleDirection);
		} 
		else 
		{
			//first idle
			Context.ChangeAnimationState("Idle", new Point(0, -1));
		}

		// Float Random.Range includes both ends, so the wait lies anywhere in [minIdleDuration,
		// maxIdleDuration].
		duration = UnityEngine.Random.Range (Context.minIdleDuration, Context.maxIdleDuration);
	}

	public override void Update ()
	{
		duration -= Time.deltaTime;

		// While a jump is still running, the timer keeps being refilled, so the idle wait only
		// counts down after landing.
		if (Context.isJumping)
		{
			duration = UnityEngine.Random.Range(Context.minIdleDuration, Context.maxIdleDuration);
			return;
		}
		if (Context.IsVisible (Context.Player.Tile, Context.viewRange)) 
		{
			ChangeState (new WolfDash ());
			return;
		}
		if(duration <= 0)
		{
			CheckForMovementOptions ();
		}
	}

	public override void Exit ()
	{
		
	}

	//check if there is a wall to jump over or if it has something to move to
	private void CheckForMovementOptions()
	{
		// A copy of the possible directions; only its count is used here.
		List<Point> moveDirections = new List<Point> (Context.GetPossibleDirections (Context.Tile));

		//if there are movement options
		if (moveDirections.Count != 0)
		{
			// Roaming is tried before a wall jump, so a wolf with open directions prefers to walk.
			ChangeState (new WolfRoam ());
			return;
		}

		//if this method returns true is a jumpable wall was found
		if (CheckForJumpableWall())
		{
			ChangeState (new WolfJump (chosenJumpDirection));
		}
	}

	private bool CheckForJumpableWall()
	{
		// Order is right, left, up, down. The random scan direction below keeps one side from
		// always winning.
		List<Point> possibleDirections = new List<Point> (){new Point(1,0), new Point(-1,0), new Point(0,1), new Point(0,-1)};

		if(UnityEngine.Random.Range(0, 2) == 0)
		{
			//go through list from beginning to end
			for (int i = 0; i < possibleDirections.Count; i++)
			{
				// Returns the first direction TryJumping accepts and stores it for the WolfJump
				// state.
				if (Context.TryJumping(possibleDirections[i]))
				{
					chosenJumpDirection = possibleDirections[i];

					return true;
				}
			}
		}
		else
		{
			//go through list from end to beginning
			for (int i = possibleDirections.Count - 1; 0 <= i; i--)
			{
				if (Context.TryJumping(possibleDirections[i]))
				{
					chosenJumpDirection = possibleDirections[i];

					return true;
				}
			}
		}

		return false;
	}
}
