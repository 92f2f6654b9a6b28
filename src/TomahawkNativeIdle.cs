/*
 * Idle state for the tomahawk native. It plays the idle clip and picks a random duration. Each
 * frame in which the player is on the same lane within view range, it asks CanChooseAction, which
 * may force another state; otherwise, once the duration has passed, it switches to Roam.
 */
using UnityEngine;

public class TomahawkNativeIdle : EnemyState<TomahawkNative> {
    private float duration;
    private float time;

    public override void Enter() {
        Context.ChangeAnimationState("Idle");
        this.duration = Random.Range(Context.minIdleDuration, Context.maxIdleDuration);
    }

    public override void Update() {

        if ((Context.IsOnSameLane(Context.Player.Tile, Context.viewRange)) && Context.CanChooseAction()) {
            return;
        }
        else if (time > duration) {
            ChangeState(new TomahawkNativeRoam());
        }
        // Each Idle instance starts time at zero, and time counts up only on frames where no
        // action was chosen.
        time += Time.deltaTime;
    }

    public override void Exit() {
    }
}
