/*
 * Enemy that throws a returning tomahawk and may carry a shield. Start picks Idle or Roam at
 * random. CanBlockAttack routes attacks on a shielded native to DamageShield, which costs one
 * shield point per cooldown window and forces the Shield state, or ShieldDestroyed once the points
 * run out. CanChooseAction, asked from Idle, forces Attack when the player is far enough away and
 * no tomahawk is out, or else Shield or Flee when a path to the player exists.
 */
using Enemies;
using UnityEngine;
using Utility.Audio;

[RequireComponent(typeof(TomahawkNativeStateContext))]
public class TomahawkNative : Enemy {
    [Header("Enemy Specific Settings")]
    public GameObject tomahawk;
    public GameObject handPrefab;
    public float minThrowRange;
    [HideInInspector]
    public bool isShielding;
    [HideInInspector] public bool HasLaunchedTomahawk;

    // --New control attributes--
    public float shieldCooldDown;
    private TomahawkNativeStateContext stateContext;
    [HideInInspector] public Point shieldDirection;
    public bool hasShield;
    public int shieldHitPoints;
    public float shieldDamageCooldDown;
    private float shieldDamageCooldDownTimer;

    protected override void Start() {
        base.Start();
        shieldDamageCooldDownTimer = 0;
        this.HasLaunchedTomahawk = false;
        // SetHasShield keeps enemyName and canStopFlame in step with whether the shield is
        // present.
        this.SetHasShield(this.hasShield);
        this.isShielding = false;
        this.shieldDirection = new Point(0, 0);
        stateContext = GetComponent<TomahawkNativeStateContext>();
        if (UnityEngine.Random.Range(0f, 100f) > 50)
            stateContext.SetInitialState(new TomahawkNativeIdle());
        else
            stateContext.SetInitialState(new TomahawkNativeRoam());
    }

    public void SetHasShield(bool has_shield) {
        if (!has_shield) {
            this.enemyName = "TomahawkNativeNoShield";
            this.canStopFlame = false;
        } else {
            this.enemyName = "TomahawkNative";
            this.canStopFlame = true;
        }
    }

    protected override void Update() {
        base.Update();
        // The shield cooldown counts down each frame and is clamped at zero.
        if (shieldDamageCooldDownTimer > 0)
            shieldDamageCooldDownTimer -= Time.deltaTime;
        else
            shieldDamageCooldDownTimer = 0;
    }

    #region Shield Handling
    public override bool CanBlockAttack(Point direction, TileBehaviour owner) {
        if (!this.isAlive) {
            return false;
        }
        // Each component is reduced to -1, 0 or 1, so an attack direction of (3, 0) compares equal
        // to a shieldDirection of (1, 0).
        if (direction.x != 0)
            direction.x = (int)Mathf.Sign(direction.x);
        if (direction.y != 0)
            direction.y = (int)Mathf.Sign(direction.y);

        if (this.hasShield) {
            // When not already shielding, an attack from any direction is blocked, and this
            // enemy's running coroutines, including state routines started through it, are stopped
            // first.
            if (!isShielding) {
                base.StopAllCoroutines();
                DamageShield(direction);
                return true;
            }
            // While shielding, only an attack from shieldDirection is blocked; any other direction
            // falls through and returns false.
            if (isShielding && direction == shieldDirection) {
                DamageShield(direction);
                return true;
            }
        } else {
            // A native without a shield takes one damage from the attacker and reports the attack
            // as not blocked.
            GetDamage(owner, 1);
            }

        return false;
    }

    private void DamageShield(Point direction) {
        
        // Within the cooldown the attack still counts as blocked, but it costs no shield points
        // and forces no state.
        if (shieldDamageCooldDownTimer > 0)
            return;
        
        if (this.hasShield)
            this.shieldHitPoints--;

        // For example, with shieldHitPoints at 2, the first hit drops it to 1 and forces the
        // Shield state with a blink; a hit after the cooldown drops it to 0 and forces
        // ShieldDestroyed.
        if (shieldHitPoints > 0) {
            shieldDamageCooldDownTimer = shieldDamageCooldDown;
            StartCoroutine(BlinkWhite(shieldDamageCooldDown));
            this.stateContext.ForceState(new TomahawkNativeShield(direction));
        } else {
            this.stateContext.ForceState(new TomahawkNativeShieldDestroyed());
        }
    }
    #endregion
    public bool CanChooseAction() {
        if (this.playerDistance >= this.minThrowRange && !this.HasLaunchedTomahawk) {
            this.stateContext.ForceState(new TomahawkNativeAttack(Player.Tile, GetTileDirectionOnSameLane(Player.Tile), true));
            return true;
        } 
        else if (IsPathTraversable(this.Tile, Player.Tile, false)) {
            Point direction = GetTileDirectionOnSameLane(Player.Tile);
             if (this.hasShield) {
                this.stateContext.ForceState(new TomahawkNativeShield(direction));
             } else {
                this.stateContext.ForceState(new TomahawkNativeFlee());
            }
            return true;
        }

        return false;
    }

    private System.Collections.IEnumerator BlinkWhite(float timer) {
        float time = 0;
        Material material = this.sprite.GetComponent<SpriteRenderer>().material;
        Color color_a = material.color;
        Color color_b = material.GetColor("_BlinkColor");

        while (time < timer) {
            material.SetColor("_BlinkColor", Color.Lerp(color_a, color_b, time*2));
            if (material.color == color_b) {
                color_b = color_a;
                color_a = material.GetColor("_BlinkColor");
            }
            yield return null;
            time += Time.deltaTime;
        }
    }

    protected override void OnBulletHit(System.Collections.Generic.List<GameObject> message_data) {
        // Do nothing. Cannot be hit by bullets.
    }
}
