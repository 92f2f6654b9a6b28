/*
 * Shared base for redneck states. Enter subscribes to the level's tile events and Exit
 * unsubscribes and stops any wake-up routine, so subclasses must call the base methods. Update
 * switches to RedneckShoot when the player is on the same lane within view range and the path to
 * them is traversable. A bomb detonation within hearing distance sets investigateTile and either
 * plays a wake-up sequence or goes straight to RedneckInvestigate.
 */
using System.Collections;
using UnityEngine;
using Utility.Audio;

public abstract class RedneckStateBase : EnemyState<Redneck> {

    /// <summary>
    /// While true, OnTileEvent ignores every event, so a second blast cannot restart the wake-up.
    /// </summary>
    private bool wakingUp = false;
    private IEnumerator wakeUpRoutine;

    public override void Enter() {
        wakingUp = false;
        wakeUpRoutine = null;
        LevelManager.Instance.TileEvent.AddListener(OnTileEvent);
    }

    public override void Update() {
        if (Context.IsOnSameLane(Context.Player.Tile, Context.viewRange) && Context.IsPathTraversable(Context.Tile, Context.Player.Tile, true, true, false)) ChangeState(new RedneckShoot(LevelManager.Instance.Player.Tile));
    }

    public override void Exit() {
        if (wakeUpRoutine != null) Context.StopCoroutine(wakeUpRoutine);
        LevelManager.Instance.TileEvent.RemoveListener(OnTileEvent);
    }

    private void OnTileEvent(TileEventType event_type, TileBehaviour sender) {
        if (wakingUp) return;
        if (event_type == TileEventType.BOMB_DETONATION && IsInRange(Context.transform.position, sender.transform.position, Context.hearingDistance)) {
            Context.investigateTile = sender.Tile;
            // A wake-up animation plays first only while the current clip is RedneckIdle; with any
            // other clip the redneck starts investigating at once.
            if (Context.animator.CurrentAnimationClip.name == "RedneckIdle") {
                wakeUpRoutine = WakeUpRoutine();
                Context.StartCoroutine(wakeUpRoutine);
            }
            else {
                ChangeState(new RedneckInvestigate());
            }
        }
    }

    private IEnumerator WakeUpRoutine() {
        wakingUp = true;
        Context.ChangeAnimationState("WakeUp");
        // The clip length is split 40/60 around the wake-up sound. For example, with a 1 s clip
        // the sound plays at 0.4 s and the state changes at 1.0 s.
        yield return new WaitForSeconds(Context.animator.CurrentAnimationClip.length * 0.4f);
        AudioManager.Instance.Play(AudioTrigger.REDNECK_WAKE_UP);
        yield return new WaitForSeconds(Context.animator.CurrentAnimationClip.length * 0.6f);
        wakingUp = false;
        wakeUpRoutine = null;
        ChangeState(new RedneckInvestigate());
    }
}

/// <summary>
/// State machine component that binds the generic StateContext to Redneck and adds no members.
/// </summary>
public class RedneckStateContext : StateContext<Redneck> {
}
