/*
 * Enemy that ignores bullets and attacks with thunder strikes. Start puts it in ShamanThunderIdle,
 * and its states use canAddTile to choose both teleport and strike tiles. Spawned Thunder objects
 * are listed in thunderList, take thunderDamage, and share attackHasDamagedPlayer so the player is
 * hit at most once per cooldown. StrenghtenShaman runs when a thunder strikes a shaman.
 */
using Utility.Localization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ShamanThunderStateContext))]
public class ShamanThunder : Enemy {

    [Header("Enemy Specific Settings")]
    private ShamanThunderStateContext stateContext;
    public GameObject thunderPrefab;
    public float thunderChargeDuration;
    /// <summary>
    /// Number of strike tiles the attack state tries to pick on each attack.
    /// </summary>
    public int attacks;
    public int thunderDamage;
    /// <summary>
    /// Set by a Thunder while its hit cooldown runs and read by every Thunder of this shaman before
    /// it damages the player.
    /// </summary>
    [HideInInspector] public bool attackHasDamagedPlayer;

    [HideInInspector] public List<Thunder> thunderList = new List<Thunder>();

    protected override void Start() {
        base.Start();
        attackHasDamagedPlayer = false;
        stateContext = GetComponent<ShamanThunderStateContext>();
        stateContext.SetInitialState(new ShamanThunderIdle());
    }

    protected override void OnBulletHit(List<GameObject> message_data) {
        // Do nothing. Cannot be hit by bullets.
    }

    /// <summary>
    /// The distance is measured in world units, with tile (x, y) mapped to (x, 0, y). With a
    /// minimum of 3, a tile 2 units from the player is rejected before its type is checked.
    /// </summary>
    public bool canAddTile(Point new_target, float min_distance_from_player) {
        Vector3 vector_new_target = new Vector3(new_target.x, 0, new_target.y);
        float distance_to_player = Vector3.Distance(vector_new_target, Player.transform.position);
        if (distance_to_player > min_distance_from_player) {
            return canAddTile(new_target);
        }
        return false;
    }

    public bool canAddTile(Point new_target) {
        TileType target_type = Room.GetTileType(new_target);
        return canAddTile(target_type);
    }

    /// <summary>
    /// Only floor, bridge and floor-bridge tiles are accepted; buildings and every other type
    /// return false.
    /// </summary>
    public bool canAddTile(TileType tile_type) {
        switch (tile_type) {
            case TileType.BUILDING:
                return false;
            case TileType.FLOOR:
            case TileType.BRIDGE:
            case TileType.FLOOR_BRIDGE:
                return true;
            default:
                return false;
        }
    }
    public void StrenghtenShaman() {
        StartCoroutine(BlinkWhite(3));
        // Each call adds one health and one thunder damage, with no upper limit.
        CurrentHealth++;
        thunderDamage++;
        FeedbackManager.Instance.SpawnFeedback(new I2LocalizationTerm("SHAMAN STRENGHT"), Player, transform.position);
    }

    /// <summary>
    /// For timer seconds, this writes a lerp from the material colour toward the starting blink
    /// colour into _BlinkColor each frame; because the factor is time*2, it reaches 1 after half a
    /// second.
    /// </summary>
    private IEnumerator BlinkWhite(float timer) {
        float time = 0;
        Material material = sprite.GetComponent<SpriteRenderer>().material;
        Color color_a = material.color;
        Color color_b = material.GetColor("_BlinkColor");

        while (time < timer) {
            material.SetColor("_BlinkColor", Color.Lerp(color_a, color_b, time * 2));
            if (material.color == color_b) {
                color_b = color_a;
                color_a = material.GetColor("_BlinkColor");
            }
            yield return null;
            time += Time.deltaTime;
        }
    }
}
