/*
 * Flee state for the tomahawk native. It multiplies the native's speed and the animator's speed by
 * 1.5, then holds the Scared clip frozen for 1.5 times the spot duration. Next it runs to the
 * floor tile farthest from the player. It falls back to Roam when that tile is its own or no move
 * starts, and goes to Idle once movement ends. Exit divides both speeds by the same factor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TomahawkNativeFlee : EnemyState<TomahawkNative> {
    private bool isDashing;
    private Animator animator;
    private float speedMultiplier = 1.5f;

    private void Awake() {
        this.isDashing = false;
    }

    public override void Enter() {
        Context.StopMovement();
        // The same factor is divided back out in Exit, so every entry must be paired with an exit.
        Context.speed *= speedMultiplier;
        animator = Context.animator.GetComponent<Animator>();
        animator.speed *= speedMultiplier;
        Context.StartCoroutine(this.EscapeRoutine());
    }

    private IEnumerator EscapeRoutine() {
        var animation_speed = 0f;
        var animator = Context.gameObject.GetComponent<Animator>();
        animation_speed = animator.speed;
        // A speed of 0 holds the Scared clip still; the saved speed already includes the 1.5 boost
        // and is restored afterwards.
        animator.speed = 0;

        Context.ChangeAnimationState("Scared");
        yield return new WaitForSeconds(Context.spotDuration * 1.5f);

        animator.speed = animation_speed;
        this.isDashing = true;
        var target = GetTarget();

        if (target == Context.Tile || !Context.MoveToTile(target, Context.speed, "Walk")) {
            this.ChangeState(new TomahawkNativeRoam());
        }
        yield break;
    }

    private Point GetTarget() {
        var farthest = Context.Tile;
        var tiles = new List<Point>();
        Room room = LevelManager.Instance.CurrentRoom;

        tiles = TileHelper.GetTilesOfType(room, TileType.FLOOR);

        for (int i = 0; i < tiles.Count; i++) {
            // Straight-line distance to the player is compared with a strict greater-than, so on
            // ties the earliest tile is kept; the search starts from the native's own tile, which
            // is returned when no floor tile is farther.
            if (tiles[i].VectorDistance(Context.Player.Tile) > farthest.VectorDistance(Context.Player.Tile)) {
                farthest = tiles[i];
            }
        }

        return farthest;
    }

    public override void Update() {
        // isDashing keeps the idle movement during the scared pause from ending the state.
        if (this.isDashing && Context.Movement == Enemy.MovementState.Idle) {
            ChangeState(new TomahawkNativeIdle());
        }
    }

    public override void Exit() {
        Context.speed /= speedMultiplier;
        animator.speed /= speedMultiplier;
    }
}
