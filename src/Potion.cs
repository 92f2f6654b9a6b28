/*
 * A drinkable item whose effect is drawn from a per-run table that pairs effects with sprites.
 * Enabling the asset asks PotionManager for a random pairing, which sets the icon and, if the
 * effect is already known, the description. Using it plays a drink sound and applies the effect,
 * shows a "no effect" message when the effect fails, and then marks the effect known. The private
 * helpers are not called in this class.
 */
using Utility.Audio;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utility.Localization;

public class Potion : ActiveItem
{
    public PotionEffectBase[] effectTable;
    public Sprite[] spriteTable;
    public ScriptableLocalizationTermBase noEffectTerm;

    private PotionEffectBase effect;

    private void OnEnable()
    {
        // The effect is re-drawn each time the asset is enabled.
        PotionManager.InitializePotion(this);
    }

    public void Initialize(PotionEffectBase effect)
    {
        this.effect = effect;

        icon = effect.Sprite;

        // Unknown effects leave Description unchanged. Description is only set here, so learning
        // an effect later takes effect on the next Initialize.
        if (effect.IsKnown == true)
        {
            Description = effect.descriptionTerm;
        }
    }

    protected override bool UseInternal(Player player)
    {
        if (effect == null)
        {
            Debug.LogError("No effect set on potion");
            return false;
        }

        AudioManager.Instance.Play(AudioTrigger.PLAYER_DRINK, player.transform.position);
        // A successful effect spawns nothing here. On failure, the effect's own message is
        // preferred over the potion's generic noEffectTerm.
        if (effect.Use(player))
        {
        }
        else if (effect.noEffectFeedbackTerm != null)
        {
            FeedbackManager.Instance.SpawnFeedback(effect.noEffectFeedbackTerm.Localize(), player, player.transform.position);
        }
        else
        {
            FeedbackManager.Instance.SpawnFeedback(noEffectTerm.Localize(), player, player.transform.position);
        }

        // IsKnown is stored on the effect object, so every potion that shares this effect sees it
        // as known.
        effect.IsKnown = true;

        // This returns true even when the effect failed.
        return true;
    }

    private void JumpToBoss()
    {
        // Only the first boss room in the table is entered, and then the "Game" scene is reloaded.
        foreach (Room room in LevelManager.Instance.CurrentLevel.RoomTable)
        {
            if (room.ItIsBossRoom)
            {
                LevelManager.Instance.CurrentRoom.ExitRoom(room);
                SceneManager.LoadScene("Game");
                break;
            }
        }
    }

    private void ClearEnemies()
    {
        var enemies = GameObject.FindObjectsOfType<Enemy>();

        foreach (Enemy enemy in enemies)
        {
            enemy.Die();
        }
    }

    private void ClearDestructibles()
    {
        TileGrid currentRoomGrid = LevelManager.Instance.CurrentRoom.MainGrid;

        // Empty spawner slots, and spawners with nothing spawned, are skipped. Only destructible
        // tiles are disposed.
        foreach (TileSpawner spawner in currentRoomGrid.TileSpawnerTable)
        {
            if (spawner == null || spawner.Instance == null)
            {
                continue;
            }
            else
            {
                if (spawner.TileType == TileType.DESTRUCTIBLE)
                {
                    spawner.Instance.GetComponent<TileGridBehaviour>().Dispose();
                }
            }
        }
    }
}
