/*
 * Base class for gun-carrying enemies. It holds the bullet prefab, muzzle, shot audio, shoot
 * animation and a CanShoot flag that Start sets to true and shooting states clear while a shot
 * runs. OnBulletHit reads the struck object from message_data[0] and the bullet from
 * message_data[1], then passes the bullet to that object's GetDamage.
 */
using System.Collections.Generic;
using UnityEngine;
using Utility.Audio;

public class ShootingEnemy : Enemy {
    [Header("Enemy Specific Settings")]
    public Bullet bulletPrefab;
    public float shotCooldown;
    public AudioTrigger shootAudioTrigger;
    public Transform muzzle;
    public string shootAnimation = "Shoot";
    public string shootSFX = "BanditShoot";
    public bool CanShoot { get; set; }

    protected override void Start() {
        base.Start();
        this.CanShoot = true;
    }

    protected override void OnBulletHit(List<GameObject> message_data) {
        if (message_data[0] != null) {
            // Only a struck object that carries a Player component goes on to take damage; any
            // other object returns here.
            TileBehaviour enemy = message_data[0].GetComponent<Player>();
            if (enemy == null)
                return;

            if (enemy is Enemy || enemy is Player)
                enemy.GetDamage(message_data[1].GetComponent<Bullet>());
        }
    }
}
