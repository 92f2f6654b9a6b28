using System.Collections;
using UnityEngine;
using Utility.Audio;

/// <summary>
/// A state of an enemy, with the reactions the enemy states share: spotting the player (an
/// exclamation mark and the spot sound, then a pause of spotDuration), a question mark when the
/// enemy gives up, and a hearing check.
/// </summary>
public abstract class EnemyState<T> : State<T> where T : Enemy
{
	/// <summary>
	/// Turns the enemy towards the player, shows the exclamation mark and plays the spot sound,
	/// then waits spotDuration. Run it as a coroutine on the Context.
	/// </summary>
	public IEnumerator SpotPlayer()
	{
		if (Context.Player != null && Context.sprite != null)
		{
			Context.ChangeAnimationState("Idle", Context.GetTileDirectionOnSameLane(Context.Player.Tile));
		}

		if (Context.spotAudioTrigger != AudioTrigger.NONE)
		{
			AudioManager.Instance.Play(Context.spotAudioTrigger, Context.transform.position);
		}

		if (FeedbackManager.Instance != null)
		{
			FeedbackManager.Instance.SpawnExclamationMark(Context.transform.position, Context.spotDuration);
		}

		yield return new WaitForSeconds(Context.spotDuration);
	}

	/// <summary>
	/// Shows a question mark over the enemy for spotDuration, e.g. when it lost track of the
	/// player.
	/// </summary>
	public void Question()
	{
		if (FeedbackManager.Instance != null)
		{
			FeedbackManager.Instance.SpawnQuestionMark(Context.transform.position, Context.spotDuration);
		}
	}

	/// <summary>
	/// True when the two positions are at most distance apart.
	/// </summary>
	public bool IsInRange(Vector3 position, Vector3 other_position, float distance)
	{
		return Vector3.Distance(position, other_position) <= distance;
	}
}
