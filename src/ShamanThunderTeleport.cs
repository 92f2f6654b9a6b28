/*
 * Teleport state for the thunder shaman. Halfway through the teleport-start clip it becomes
 * invulnerable by disabling its collider and zeroing playerCollisionDistance. At the end of that
 * clip it moves to a random valid tile and plays teleport-end, and halfway through that clip it
 * becomes vulnerable again before switching to ShamanThunderAttack. ToggleInvulnerability is
 * called in pairs, flipping isInvulnerable each time and restoring the distance saved on Enter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utility.Audio;

public class ShamanThunderTeleport : EnemyState<ShamanThunder> {
    private Point targetTile;
    private bool isInvulnerable;
    /// <summary>
    /// Saved on Enter so the second toggle can restore the value that the first toggle set to zero.
    /// </summary>
    private float originalPlayerCollisionDistance;

    public override void Enter() {
        this.originalPlayerCollisionDistance = Context.playerCollisionDistance;
        this.isInvulnerable = false;
        Context.StartCoroutine(this.Teleport());
    }

    private void ToggleInvulnerability() {
        BoxCollider collider = Context.gameObject.GetComponent<BoxCollider>();

        if (!this.isInvulnerable) {
            collider.enabled = false;
            Context.playerCollisionDistance = 0;
        } else {
            collider.enabled = true;
            Context.playerCollisionDistance = this.originalPlayerCollisionDistance;
        }
        this.isInvulnerable = !this.isInvulnerable;
    }

    private IEnumerator Teleport() {
        AudioManager.Instance.Play(AudioTrigger.SHAMANTHUNDER_TELEPORT_START, Context.transform.position);
        Context.ChangeAnimationState("TeleportStart");

        // Each clip is waited in two halves so the invulnerability toggle falls at its midpoint.
        yield return new WaitForSeconds(Context.animator.CurrentAnimationClip.length/2);

        ToggleInvulnerability();

        yield return new WaitForSeconds(Context.animator.CurrentAnimationClip.length / 2);

        targetTile = PickTargetTile();
        Vector3 target_position = new Vector3(targetTile.x, 0, targetTile.y);
        Context.gameObject.transform.position = target_position;

        Context.ChangeAnimationState("TeleportEnd");
        AudioManager.Instance.Play(AudioTrigger.SHAMANTHUNDER_TELEPORT_END, Context.transform.position);

        yield return new WaitForSeconds(Context.animator.CurrentAnimationClip.length / 2);

        ToggleInvulnerability();

        yield return new WaitForSeconds(Context.animator.CurrentAnimationClip.length / 2);
        ChangeState(new ShamanThunderAttack());
    }

    private Point PickTargetTile() {
        Point target_tile = new Point(0, 0);
        // The search starts at (0, 0) and draws tiles until one is a floor-type tile more than 3
        // units from the player; if (0, 0) already passes, it is returned without drawing.
        while (!Context.canAddTile(target_tile, 3)) {
            // The upper bound is exclusive. For example, with Width 12 and Padding 1, x ranges
            // from 1 to 10.
            int x = Random.Range(Context.Room.Padding, Context.Room.Width - Context.Room.Padding);
            int y = Random.Range(Context.Room.Padding, Context.Room.Height - Context.Room.Padding);
            target_tile = new Point(x, y);
        }

        return target_tile;
    }

    public override void Update() {
    }

    public override void Exit() {
    }
}
