/*
 * Throw state for the tomahawk native. It stops moving and falls back to Roam if the target is a
 * building tile; otherwise it may snap to its tile centre, may play the spot sequence, and raises
 * its shield toward the throw when it has one. It then plays the attack start, spawns a Tomahawk
 * aimed at the target, and waits until the tomahawk has left and returned to its tile before
 * playing the catch and going to Idle. The routine field moves from the throw coroutine to the
 * wait coroutine so Exit stops whichever is running.
 */
using System.Collections;
using UnityEngine;
using Utility.Audio;

public class TomahawkNativeAttack : EnemyState<TomahawkNative> {
    private Point target;
    private Point direction;
    private bool shouldSpot;
    private IEnumerator routine;

    public TomahawkNativeAttack(Point new_target, Point new_direction, bool should_spot_first) {
        this.target = new_target;
        this.direction = new_direction;
        this.shouldSpot = should_spot_first;
    }

    public override void Enter() {
        Context.StopMovement();
        routine = null;

        if (Context.GetTileType(target) == TileType.BUILDING) {
            this.ChangeState(new TomahawkNativeRoam());
            return;
        }

        if (Context.CheckIfShouldAlign(direction))
            Context.transform.position = new Vector3(Context.Tile.x, 0, Context.Tile.y);

        routine = ThrowTomahawk();
        Context.StartCoroutine(routine);
    }

    public override void Update() {
    }

    public override void Exit() {
        if (routine != null) {
            Context.StopCoroutine(routine);
            routine = null;
        }

        // On exit the Animator speed is set to 1 whatever it was, and the shield is lowered.
        Context.gameObject.GetComponent<Animator>().speed = 1;
        Context.isShielding = false;
    }

    private IEnumerator ThrowTomahawk() {
        if (shouldSpot) {
            Context.ChangeAnimationState("Idle");
            AudioManager.Instance.Play(AudioTrigger.TOMAHAWKNATIVE_SPOT, Context.transform.position);
            yield return Context.StartCoroutine(SpotPlayer());
        }

        if (Context.hasShield) {
            // CanBlockAttack compares incoming directions against shieldDirection while the
            // tomahawk is out.
            Context.isShielding = true;
            Context.shieldDirection = this.direction;
        }

        // Setting this before the spawn stops CanChooseAction from ordering another throw.
        Context.HasLaunchedTomahawk = true;
        Context.ChangeAnimationState("AttackStart", direction);

        yield return new WaitForSeconds(Context.animator.CurrentAnimationClip.length);

        var tomahawk = Object.Instantiate(Context.tomahawk,
            Context.transform.localPosition,
            Quaternion.identity
        ).GetComponent<Tomahawk>();

        tomahawk.initialPosition = Context.transform.position;
        tomahawk.Owner = Context;
        tomahawk.tile = Context.Tile;
        tomahawk.TargetTile = this.target;
        tomahawk.direction = this.direction;
        // The tomahawk is spawned on this tile, so hasLeftTile must start false or IsTomahawkBack
        // would succeed at once.
        tomahawk.hasLeftTile = false;

        Context.ChangeAnimationState("AttackEnd", direction);

        // The wait coroutine is stored in routine so Exit can stop it as well.
        routine = WaitForTomahawk(tomahawk);
        Context.StartCoroutine(routine);
    }

    private IEnumerator WaitForTomahawk(Tomahawk tomahawk) {
        while (!IsTomahawkBack(tomahawk))
            yield return null;
        Context.ChangeAnimationState("AttackCatch", direction);
        yield return new WaitForSeconds(Context.animator.CurrentAnimationClip.length);
        this.ChangeState(new TomahawkNativeIdle());
        yield break;
    }

    private bool IsTomahawkBack(Tomahawk tomahawk) {
        // Both conditions are needed because the tomahawk starts on the thrower's tile.
        if (tomahawk.hasLeftTile && tomahawk.Tile == Context.Tile)
            return true;
        return false;
    }
}
