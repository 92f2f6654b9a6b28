/*
 * Attack state for the thunder shaman. It picks strike tiles around the player, spawns a Thunder
 * on each and copies the owner, charge duration and damage onto it. It then waits out the charge
 * time and the end clip before returning to ShamanThunderIdle. Enter replaces thunderList on the
 * shaman, and Exit stops the coroutine if the state is left early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utility.Audio;

public class ShamanThunderAttack : EnemyState<ShamanThunder> {
    private List<Point> targetTiles;
    private IEnumerator attackRoutine;

    public override void Enter() {
        attackRoutine = null;
        targetTiles = new List<Point>();
        Context.thunderList = new List<Thunder>();

        attackRoutine = Attack();
        Context.StartCoroutine(attackRoutine);
    }

    public override void Update() {
    }

    public override void Exit() {
        if (attackRoutine != null) Context.StopCoroutine(attackRoutine);
    }

    private IEnumerator Attack() {
        Context.ChangeAnimationState("AttackStart");
        AudioManager.Instance.Play(AudioTrigger.SHAMANTHUNDER_ATTACK_CHARGE, Context.transform.position);
        PickTargetTiles();

        // The index matches the list position because each spawned Thunder is appended in order to
        // a list that starts empty.
        for (int i = 0; i < targetTiles.Count; i++) {
            Context.thunderList.Add(SpawnThunder(targetTiles[i]));
            Context.thunderList[i].Owner = Context;
            Context.thunderList[i].chargeDuration = Context.thunderChargeDuration;
            Context.thunderList[i].damage = Context.thunderDamage;
        }

        yield return new WaitForSeconds(Context.thunderChargeDuration);

        Context.ChangeAnimationState("AttackEnd");
        AudioManager.Instance.Play(AudioTrigger.SHAMANTHUNDER_ATTACK, Context.transform.position);

        yield return new WaitForSeconds(Context.animator.CurrentAnimationClip.length);

        attackRoutine = null;
        ChangeState(new ShamanThunderIdle());
    }

    private Thunder SpawnThunder(Point tile) {
        return Object.Instantiate(Context.thunderPrefab, new Vector3(tile.x, 0, tile.y), Quaternion.identity
            ).GetComponent<Thunder>();
    }

    private void PickTargetTiles() {
        // The first tile is taken from radius 1 around the player's tile and the rest from radius
        // 6. For example, with attacks = 3 and a successful close pick, the loop runs for i = 1
        // and 2, adding up to two more tiles.
        List<Point> target_tiles = Context.Room.GetPointNeighborhood(Context.Player.Tile, 1);
        bool added_tile = AddTile(target_tiles);
        target_tiles = Context.Room.GetPointNeighborhood(Context.Player.Tile, 6);
        for (int i = added_tile ? 1 : 0; i < Context.attacks; i++) {
            // Picking stops early once the radius-6 list has no acceptable tile left.
            if (!AddTile(target_tiles)) return;
        }
    }

    /// <summary>
    /// The caller's list is modified: rejected tiles are removed, but an accepted tile stays, so a
    /// later call can pick the same tile again.
    /// </summary>
    private bool AddTile(List<Point> neighbor_tiles) {
        List<Point> target_tiles = neighbor_tiles;
        while (target_tiles.Count > 0) {
            // The integer Random.Range excludes its upper bound, so the index is always valid for
            // the current count.
            int index = Random.Range(0, target_tiles.Count);
            if (Context.canAddTile(target_tiles[index])) {
                this.targetTiles.Add(target_tiles[index]);
                return true;
            }
            target_tiles.RemoveAt(index);
        }
        return false;
    }
}
