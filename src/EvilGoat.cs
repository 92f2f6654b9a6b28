using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utility.Audio;

/// <summary>
/// An evil goat: idles and roams, and charges along the lane as soon as it sees the player. A
/// charge ends at the first tile it cannot enter: a bomb there is butted away (the goat becomes
/// its Pusher), anything else stuns the goat for stunDuration.
/// </summary>
public class EvilGoat : Enemy
{
	[Header("Enemy Specific Settings")]
	public float chargeSpeed;	//Speed of a charge, in tiles a second

	public float stunDuration;	//Time the goat stays dazed after hitting a wall

	private bool isCharging;
	private bool isBusy;
	private float idleTime;

	/// <summary>
	/// False while the goat waits, e.g. a boss during its dialogue.
	/// </summary>
	protected bool ItIsActive
	{
		get;
		set;
	}

	protected override void Start()
	{
		base.Start();
		this.ItIsActive = true;
		this.isCharging = false;
		this.isBusy = false;
		Idle();
	}

	protected override void Update()
	{
		base.Update();

		if (!this.isAlive || !this.ItIsActive || this.isBusy || this.Player == null)
		{
			return;
		}

		if (this.isCharging)
		{
			if (this.Movement == MovementState.Stop)
			{
				StartCoroutine(HitRoutine(this.MovementDirection));
			}
			return;
		}

		if (IsVisible(this.Player.Tile, this.viewRange))
		{
			StartCoroutine(ChargeRoutine(GetTileDirectionOnSameLane(this.Player.Tile)));
			return;
		}

		// Idles for a random time between walks.
		if (this.Movement == MovementState.Idle)
		{
			this.idleTime -= Time.deltaTime;
			if (this.idleTime <= 0)
			{
				if (this.tilesToWalk <= 0)
				{
					ResetTilesToWalk();
					Idle();
				}
				else if (!RoamRandomly("Walk"))
				{
					Idle();
				}
			}
		}
	}

	private void Idle()
	{
		ChangeAnimationState("Idle");
		this.idleTime = Random.Range(this.minIdleDuration, this.maxIdleDuration);
		if (this.tilesToWalk <= 0)
		{
			ResetTilesToWalk();
		}
	}

	private IEnumerator ChargeRoutine(Point direction)
	{
		this.isBusy = true;
		StopMovement();
		ChangeAnimationState("Idle", direction);
		AudioManager.Instance.Play(AudioTrigger.EVILGOAT_SPOT_PLAYER, this.transform.position);
		if (FeedbackManager.Instance != null)
		{
			FeedbackManager.Instance.SpawnExclamationMark(this.transform.position, this.spotDuration);
		}
		yield return new WaitForSeconds(this.spotDuration);

		AudioManager.Instance.Play(AudioTrigger.EVILGOAT_CHARGE, this.transform.position);
		if (MoveInDirection(direction, this.chargeSpeed, "Charge"))
		{
			this.isCharging = true;
			this.isBusy = false;
		}
		else
		{
			// Already against the obstacle.
			yield return StartCoroutine(HitRoutine(direction));
		}
	}

	private IEnumerator HitRoutine(Point direction)
	{
		this.isBusy = true;
		this.isCharging = false;
		Point ahead = this.Tile + direction;

		Bomb bomb = FindBomb(ahead);
		if (bomb != null)
		{
			AudioManager.Instance.Play(AudioTrigger.EVILGOAT_HIT_BOMB, this.transform.position);
			bomb.Push(this, new Point(direction), Bomb.PushType.Bomberman);
			ChangeAnimationState("Idle", direction);
			yield return new WaitForSeconds(this.spotDuration);
		}
		else
		{
			AudioManager.Instance.Play(AudioTrigger.EVILGOAT_HIT_WALL, this.transform.position);
			this.cameraShake.Shake(0.15f);
			ChangeAnimationState("Stunned", direction);
			yield return new WaitForSeconds(this.stunDuration);
		}

		Idle();
		this.isBusy = false;
	}

	private Bomb FindBomb(Point tile)
	{
		foreach (Bomb bomb in Bomb.BombTable)
		{
			if (!bomb.HasDetonated && bomb.Tile == tile)
			{
				return bomb;
			}
		}
		return null;
	}

	protected override void OnBulletHit(List<GameObject> message_data)
	{
		// Do nothing. Goats do not shoot.
	}
}
