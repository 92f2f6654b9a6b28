using UnityEngine;

/// <summary>
/// A redneck: sleeps on its tile, wakes at a bomb blast within hearingDistance and walks over to
/// look, shoots along the lane when the player is in view, and walks back to its tile to sleep
/// again. Its states run on the RedneckStateContext.
/// </summary>
[RequireComponent(typeof(RedneckStateContext))]
public class Redneck : ShootingEnemy
{
	public float hearingDistance;	//Distance at which a bomb blast wakes the redneck

	[HideInInspector]
	public Point investigateTile;	//Tile the redneck walks to when it investigates

	private RedneckStateContext stateContext;

	/// <summary>
	/// The tile the redneck sleeps on, and returns to after an investigation.
	/// </summary>
	public Point IdleTile
	{
		get;
		private set;
	}

	protected override void Start()
	{
		base.Start();
		this.IdleTile = this.Tile;
		this.investigateTile = this.Tile;
		this.stateContext = GetComponent<RedneckStateContext>();
		this.stateContext.SetInitialState(new RedneckIdle());
	}
}
