/*
 * Drives the horse that carries the player out of a level. Update times the landing animation, and
 * only after that clip has played does the exit react to bomb detonations and to the player
 * standing on its tile, where it shows a ride popup. Confirming the popup freezes the player,
 * rolls for golden, normal or no poop, plays the matching animation and sound, then loads the next
 * level or raises GAME_FINISHED when none is left.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelExit : TileBehaviour
{
    private PickupPopup popup;
    public ParticleSystem poop;
    /// <summary>
    /// Set only by a golden roll in ExitLevel; GiveGold pays out only while it is true.
    /// </summary>
    private bool giveGold = false;
    public Material poopMaterial;
    public Material poopGoldMaterial;
    /// <summary>
    /// Percent thresholds compared against a 0–99 roll in ExitLevel, where holding horse medicine
    /// doubles them.
    /// </summary>
    public int chanceOfPoop;
    public int chanceOfGoldenPoop;
    public int goldToGive;

    public I2ScriptableLocalizationTerm rideTerm;
    public SimpleAnimatorController animator;
    /// <summary>
    /// Seconds since spawn; landing is declared once this reaches the length of the current clip.
    /// </summary>
    private float fallTime;
    private bool hasLanded = false;

    public override void Initialize(Room room, Point tile)
    {
        base.Initialize(room, tile);
        // Cleared so gold is paid only after a golden roll.
        giveGold = false;
        Utility.Audio.AudioManager.Instance.Play(Utility.Audio.AudioTrigger.HORSE_EXIT_LAND);

        // Player events are subscribed at once but ignored until landing; tile events are
        // subscribed only in HasLanded.
        LevelManager.Instance.PlayerEvent.AddListener(OnPlayerEvent);
    }

    /// <summary>
    /// This method plays the scared animation on bomb detonation
    /// </summary>
    /// <param name="event_type"></param>
    /// <param name="sender"></param>
    public void HandleTileEvent(TileEventType event_type, TileBehaviour sender)
    {

        if (!hasLanded)
        {//race condition due to spawn sequence
          return;
        }

        switch (event_type)
        {
            case TileEventType.BOMB_DETONATION:
                animator.Play("HorseExitScared");
                break;
        }
    }

    public void StartPoop()
    {
        poop.Play();
        Utility.Audio.AudioManager.Instance.Play(Utility.Audio.AudioTrigger.HORSE_FART, gameObject.transform.position);
    }

    public void GiveGold()
    {
        // Pays goldToGive to the adventure data only after a golden roll; otherwise does nothing.
        if(giveGold == true)
        {
            AdventureData.Instance.IncreaseValue(PropertyType.GOLD, goldToGive);
            Utility.Audio.AudioManager.Instance.Play(Utility.Audio.AudioTrigger.PICKUP_GOLD);
        }
    }

    void Update()
    {
        if(!hasLanded)
        {
            fallTime+=Time.deltaTime;
            // Measures against whichever clip is playing, so the landing clip has to be the active
            // one at spawn.
            if(fallTime>=animator.CurrentAnimationClip.length)
            {
                HasLanded();
            }
        }
    }

    void HasLanded()
    {
        // Setting hasLanded stops Update from calling this again, so the tile listener is added
        // once.
        hasLanded = true;
        LevelManager.Instance.TileEvent.AddListener(HandleTileEvent);
    }

    public override void Dispose()
    {
        base.Dispose();
        LevelManager.Instance.PlayerEvent.RemoveListener(OnPlayerEvent);
     
    }

    private void OnPlayerEvent(PlayerEventType evt, Player player)
    {
        if (!hasLanded)
           {//race condition due to spawn sequence
      return;
        }
        // A tile update onto this tile opens a popup if none is showing; any other player event,
        // or a tile update elsewhere, closes an open popup.
        if (evt == PlayerEventType.PLAYER_TILE_UPDATE && Tile == player.Tile)
        {
            if (popup == null)
            {
                DisplayPopup(player);
            }
        }
        else if (popup != null)
        {
            // The popup is released under this exit, the same owner that acquired it in
            // DisplayPopup.
            PickupManager.Instance.ReleasePopup(this);
            popup.DisableButton();
            popup = null;
        }
    }

    private void DisplayPopup(Player player)
    {
        // The popup is acquired under this exit as owner, and a confirm routes to OnPress.
        popup = PickupManager.Instance.AcquirePopup(this);
        popup.Initialize(player, rideTerm.Localize(), Tile, true);
        popup.OnConfirm.AddListener(OnPress);
    }

    /// <summary>
    /// Called when the button is pressed. (This is not OnClick() because the name is used by unity).
    /// </summary>
    protected virtual void OnPress()
    {
        // Ignores a confirm that arrives after the popup was already released.
        if (popup == null)
        {
            return;
        }
        
        // Both listeners are dropped before the exit sequence, so no popup or scared animation can
        // interrupt it.
        poop.Stop();
        LevelManager.Instance.PlayerEvent.RemoveListener(OnPlayerEvent);
        LevelManager.Instance.Player.DisableMovement(Player.InputFlags.All, true);

        LevelManager.Instance.TileEvent.RemoveListener(HandleTileEvent);

        PickupManager.Instance.ReleasePopup(this);
        popup = null;		

        StartCoroutine(ExitLevel(LevelManager.Instance.Player));
        
    }
    private IEnumerator ExitLevel(Player player)
    {
        

        // rnd is 0–99 and the tests use <=, so a threshold of 30 covers 31 of the 100 outcomes.
        int rnd = UnityEngine.Random.Range(0, 100);
        if (AdventureData.Instance.ItHoldsItem(ItemType.HORSE_MEDICINE))
        {
            // The fields themselves are doubled, not local copies.
            chanceOfGoldenPoop *= 2;
            chanceOfPoop *= 2;
        }

        Utility.Audio.AudioTrigger audio;
        // Example: golden chance 5 doubled to 10 plus luck 3 gives 13, so rolls 0–13 turn golden;
        // the luck bonus does not apply to ordinary poop.
        if (rnd <= (chanceOfGoldenPoop + player.Data.Luck.Value))
        {
            poop.GetComponent<ParticleSystemRenderer>().material = poopGoldMaterial;
            giveGold = true;
            audio = Utility.Audio.AudioTrigger.HORSE_LONG;
            animator.Play("HorseExitScared2");
        }
        else if (rnd <= chanceOfPoop)
        {
            // Ordinary poop uses the long sound and scared animation, but no gold is paid.
            poop.GetComponent<ParticleSystemRenderer>().material = poopMaterial;
            audio = Utility.Audio.AudioTrigger.HORSE_LONG;
            animator.Play("HorseExitScared2");
        }
        else
        {
            audio = Utility.Audio.AudioTrigger.HORSE_SHORT;
            animator.Play("HorseExitActivated");
        }
        Utility.Audio.AudioManager.Instance.Play(audio,gameObject.transform.position);
        // The player is hidden for the ride, and the wait lasts as long as the clip just started.
        player.gameObject.SetActive(false);
        yield return new WaitForSeconds(animator.CurrentAnimationClip.length);
        if (PersistentUI.Instance.LoadNextLevel() == false)
        {
            // There are no more levels to load
            GameManager.Instance.HandleGameEvent(GameEventType.GAME_FINISHED, null);

        }
    }
    public void CamShake()
    {
        LevelManager.Instance.CameraShake.Shake(0.1f);
    }

    public override TileType GetTileType()
    {
        throw new System.NotSupportedException();
    }
}
