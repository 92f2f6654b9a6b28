/*
 * Three states drive a bandit in a loop. Idle waits out a timer, roam walks a random route, and
 * shoot runs a timed coroutine that fires at most one bullet before going back to roaming. Idle
 * and roam both switch to shoot once the player is in the same lane within view range on a
 * traversable path; roam also requires the bandit to face the player. Each state reaches the
 * Bandit through Context and changes state by handing a new instance to ChangeState.
 */
using System.Collections;
using UnityEngine;
using Utility.Audio;

public class BanditIdle : EnemyState<Bandit>
{
	float duration;

	public override void Enter()
	{			
		// Rolls of 11 to 99 (89 of 100) give a plain idle of random length. The rest play a spit
		// whose duration is the clip length, read after the animation change.
		if (UnityEngine.Random.Range(0, 100) > 10)
		{
			Context.ChangeAnimationState("Idle");
			this.duration= UnityEngine.Random.Range(Context.minIdleDuration, Context.maxIdleDuration);
		}
		else
		{
			Context.ChangeAnimationState("IdleSpit");
			AudioManager.Instance.Play(AudioTrigger.BANDIT_SPIT, Context.transform.position);
			this.duration= Context.animator.CurrentAnimationClip.length;
		}
	}

	public override void Update()
	{		
		// The timer is checked before it is decremented, so the switch to roaming happens on the
		// first frame it is at or below zero.
		if (this.duration <= 0) { ChangeState(new BanditRoam()); }
		this.duration -= Time.deltaTime;

		if (Context.IsOnSameLane(Context.Player.Tile, Context.viewRange) && Context.IsPathTraversable(Context.Tile, Context.Player.Tile, true, true))
		{
			ChangeState(new BanditShoot());
		} 
	}

	public override void Exit(){}
}

public class BanditRoam : EnemyState<Bandit>
{
	public override void Enter()
	{
		Context.ResetTilesToWalk();

		// If no route can be started, the bandit goes straight back to idle.
		if (!Context.RoamRandomly("Walk")) { this.ChangeState(new BanditIdle()); }
	}

	public override void Update()
	{	
		if (Context.Movement==EnemyMovement.IDLE)
		{
			// Movement has stopped, so the bandit idles once the walk budget is used up or no new
			// route starts.
			if (Context.tilesToWalk<=0 || !Context.RoamRandomly("Walk")) { ChangeState(new BanditIdle()); }
			else { Context.RoamRandomly("Walk"); }
		}
		else if (Context.IsOnSameLane(Context.Player.Tile, Context.viewRange) && 
			 	 Context.IsPathTraversable(Context.Tile, Context.Player.Tile, true, true) &&
			 	 Context.GetTileDirectionOnSameLane(Context.Player.Tile)== Context.MovementDirection //this checks if the enemy is facing toward the player
			 	)
		{
			ChangeState(new BanditShoot());
		}	
	}

	public override void Exit() {}
}

public class BanditShoot : EnemyState<Bandit>
{
	private Point shootDirection;

	public override void Enter()
	{
		Context.StopMovement();

		this.shootDirection= Context.GetTileDirectionOnSameLane(Context.Player.Tile);

		// A player inside a building cancels the attack before the coroutine starts.
		if (Context.GetTileType(Context.Player.Tile, false)==TileType.BUILDING) { ChangeState(new BanditRoam()); return; }

		// Snaps the bandit onto its tile, using tile x and y as world x and z.
		if (Context.CheckIfShouldAlign(shootDirection)) { Context.transform.position= new Vector3(Context.Tile.x, 0, Context.Tile.y); }

		Context.StartCoroutine(CustomShoot());
	}

	public override void Update(){}

	public override void Exit() { Context.MoveToTile(Context.Tile, Context.MovementSpeed); }


	IEnumerator CustomShoot()
    {
		this.Context.CanShoot= false;

		yield return Context.StartCoroutine(SpotPlayer());

		Context.ChangeAnimationState("ShootStart", shootDirection);
		yield return new WaitForSeconds(Context.animator.CurrentAnimationClip.length);

		// A bomb in the movement direction aborts the shot: only the abort sound plays and no
		// bullet is spawned.
		if (this.Context.SeesBombInMovementDirection())
		{
			AudioManager.Instance.Play(AudioTrigger.BANDIT_SHOOT_ABORT, Context.transform.position);
		}
		else
		{
			Context.ChangeAnimationState("ShootEnd", shootDirection);
			
			var bullet= GameObject.Instantiate(this.Context.bulletPrefab as Bullet, this.Context.muzzle.position, Quaternion.identity) as Bullet;
			bullet.Init(WeaponType.Colt, Context, Context.muzzle.position, shootDirection, Context.Player.Data);
			AudioManager.Instance.Play(Context.shootAudioTrigger, Context.transform.position);
			Context.cameraShake.Shake(0.15f);

			yield return new WaitForSeconds(Context.animator.CurrentAnimationClip.length);
		}	
		
		// Both the fired and the aborted paths end with this clip before CanShoot is restored and
		// roaming resumes.
		Context.ChangeAnimationState("ShootAbort", shootDirection);
		yield return new WaitForSeconds(Context.animator.CurrentAnimationClip.length);

		Context.CanShoot= true;
		ChangeState(new BanditRoam());
	}
}
