/*
 * Shooting state for the redneck. Enter leaves for RedneckReturnToIdle when the player stands on a
 * building tile; otherwise it records the target as investigateTile and starts CustomShoot.
 * CustomShoot spots the player, plays the shoot animation, spawns and starts a bullet, shakes the
 * camera and plays the reload sound, then sets CanShoot back to true and moves to
 * RedneckInvestigate. CanShoot is the shared flag that keeps shots from overlapping.
 */
using Enemies;
using System.Collections;
using UnityEngine;
using Utility.Audio;

public class RedneckShoot : EnemyShoot<Redneck> {
    private Point target;

    public RedneckShoot(Point target) {
        this.target = target;
    }

    public override void Enter() {
        if (Context.GetTileType(Context.Player.Tile) == TileType.BUILDING) {
            this.ChangeState(new RedneckReturnToIdle());
            return;
        }

        // When CheckIfShouldAlign approves the lane direction, the redneck is snapped to its
        // tile's centre at (x, 0, y) before firing.
        if (Context.CheckIfShouldAlign(Context.GetTileDirectionOnSameLane(this.target)))
            Context.transform.position = new Vector3(Context.Tile.x, 0, Context.Tile.y);

        Context.investigateTile = target;
        Context.StartCoroutine(this.CustomShoot());
    }

    public override void Update() {
        // Another shot can start only while CanShoot is true, and CustomShoot clears it on its
        // second line, so Update does not stack coroutines.
        if (Context.CanShoot)
            Context.StartCoroutine(this.CustomShoot());
    }

    private IEnumerator CustomShoot() {
        // The constructor's target is replaced by a lane direction taken from the player's current
        // tile.
        this.target = Context.GetTileDirectionOnSameLane(Context.Player.Tile);
        Context.CanShoot = false;
        yield return Context.StartCoroutine(this.SpotPlayer());

        Context.ChangeAnimationState(Context.shootAnimation, this.target);

        yield return new WaitForSeconds(0.2f);

        var bullet = GameObject.Instantiate(Context.bulletPrefab,
            Context.muzzle.position,
            Quaternion.identity
        );
        // The bullet is started as a knife-type weapon and aimed along the lane direction stored
        // in target.
        bullet.Init(WeaponType.Knife, Context, Context.muzzle.position, this.target, Context.Player.Data);
        AudioManager.Instance.Play(Context.shootAudioTrigger, Context.transform.position);
        Context.cameraShake.Shake(0.15f);
        yield return new WaitForSeconds(0.5f);
        AudioManager.Instance.Play(AudioTrigger.SHOTGUN_RELOAD);

        yield return new WaitForSeconds(0.5f);

        Context.CanShoot = true;

        this.ChangeState(new RedneckInvestigate());
    }
}
