/*
 * Sets up a shooting enemy and starts its state machine idle or roaming; the roll picks idle on 49
 * of 100 values and roaming on 51.
 */
using UnityEngine;
using Utility.Audio;

[RequireComponent(typeof(BanditStateContext))]
public class Bandit : ShootingEnemy
{
	private BanditStateContext stateContext;

	protected override void Start ()
	{
		base.Start();

		this.stateContext= GetComponent<BanditStateContext>();

		if (UnityEngine.Random.Range(0, 100) > 50)
		{
			this.stateContext.SetInitialState(new BanditIdle());
		}
		else
		{
			this.stateContext.SetInitialState(new BanditRoam());
		}
	}
}
