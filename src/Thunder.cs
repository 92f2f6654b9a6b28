/*
 * A single thunder strike on one tile. Start records whether the owner is a ShamanThunder or a
 * Player, disables the trigger, and runs the charge (start sparkles, then the sparkle loop for
 * chargeDuration). The strike follows, playing the bolt clip with the trigger on, and the object
 * then destroys itself. Owner must be set right after Instantiate, before Start runs. While the
 * trigger is on, Explodable objects get a Dispose message and other contacts go to the player or
 * enemy damage paths, depending on the owner.
 */
using System.Collections;
using UnityEngine;
using Utility.Audio;

public class Thunder : MonoBehaviour {
    public int damage;
    public float chargeDuration;
    [HideInInspector] public TileBehaviour Owner;
    private SimpleAnimatorController animator;
    private BoxCollider trigger;
    private bool ownerIsEnemy, ownerIsPlayer;
    private Player player;
    /// <summary>
    /// Seconds that the shaman's hit flag stays set, and this collider stays off, after the player
    /// is hit.
    /// </summary>
    private float delayBetweenHits = 1.5f;

    private void Start() {
        ownerIsEnemy = (Owner.GetComponent<ShamanThunder>() != null) ? true : false;
        ownerIsPlayer = (Owner.GetComponent<Player>() != null) ? true : false;
        if (ownerIsPlayer) player = Owner.GetComponent<Player>();
        animator = GetComponent<SimpleAnimatorController>();
        trigger = GetComponent<BoxCollider>();
        trigger.enabled = false;
        StartCoroutine(ThunderCharge());
    }

    private IEnumerator ThunderCharge() {
        animator.Play("StartSparkles");
        yield return new WaitForSeconds(this.animator.CurrentAnimationClip.length);

        animator.Play("SparklesLoop");
        yield return new WaitForSeconds(chargeDuration);

        StartCoroutine(ThunderStrike());
    }

    public IEnumerator ThunderStrike() {
        this.animator.Play("ThunderBolt");
        this.trigger.enabled = true;
        yield return new WaitForSeconds(this.animator.CurrentAnimationClip.length);
        Destroy(this.gameObject);
    }

    private void OnDestroy() {
        if (Owner == null) { return; }
        // The flag is cleared on destruction because destroying the object also stops
        // ToggleDamageToPlayer, which would otherwise leave the shaman's flag set.
        if (ownerIsEnemy) Owner.GetComponent<ShamanThunder>().attackHasDamagedPlayer = false;
    }

    private void OnTriggerEnter(Collider other) {
        if (other.gameObject.tag == "Explodable") {
            other.gameObject.SendMessage("Dispose", SendMessageOptions.DontRequireReceiver);
            return;
        }
        if (ownerIsEnemy) {
            CheckAndDamagePlayer(other);
        } else if (ownerIsPlayer) {
            DamageEnemy(other);
        }
    }

    /// <summary>
    /// Stay events reach colliders that were already inside when the trigger was switched on or
    /// back on after the hit cooldown.
    /// </summary>
    private void OnTriggerStay(Collider other) {
        if (ownerIsEnemy) {
            CheckAndDamagePlayer(other);
            DamageEnemy(other);
        } else if (ownerIsPlayer) {
            DamageEnemy(other);
        }
    }

    private void CheckAndDamagePlayer(Collider other) {
        ShamanThunder owner = Owner.GetComponent<ShamanThunder>();
        if (other.tag != "Player") return;
        Player player = other.GetComponent<Player>();

        // While the adventure holds the lightning rod, the player only blinks and takes no damage.
        if (AdventureData.Instance.ItHoldsItem(ItemType.LIGHTNING_ROD)) {
            AudioManager.Instance.Play(AudioTrigger.LIGHTNING_ROD);
            player.Blink(Color.white, new Color(1, 1, 1, 0), 12, 0.1f);
        }
        else if (!owner.attackHasDamagedPlayer) {
            // The flag is shared by all thunders of this shaman, so the player takes at most one
            // hit per delayBetweenHits.
            player.GetDamage(owner, this.damage);
            StartCoroutine(ToggleDamageToPlayer(owner));
        }
    }

    private void DamageEnemy(Collider other) {
        if (other.tag == "Enemy") {
            ShamanThunder shaman = other.GetComponent<ShamanThunder>();

            if (shaman != null)
                shaman.StrenghtenShaman();
            else
                other.GetComponent<Enemy>().GetDamage(player);

            // After hitting one enemy, this thunder's trigger stays off for the rest of its life.
            GetComponent<BoxCollider>().enabled = false;
        }
    }

    /// <summary>
    /// Sets the shared flag and disables this collider for delayBetweenHits, then clears the flag
    /// and re-enables the collider.
    /// </summary>
    private IEnumerator ToggleDamageToPlayer(ShamanThunder shaman) {
        shaman.attackHasDamagedPlayer = true;
        GetComponent<BoxCollider>().enabled = false;
        yield return new WaitForSeconds(delayBetweenHits);
        shaman.attackHasDamagedPlayer = false;
        GetComponent<BoxCollider>().enabled = true;
    }
}
