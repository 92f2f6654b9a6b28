using UnityEngine;

/// <summary>
/// The adventure mode's in-game UI: the player's HUD, plus IngameUI's pause dialog, countdown and
/// fade. Command pauses the game and opens the pause dialog.
/// </summary>
public class AdventureUI : IngameUI
{
    /// <summary>
    /// The player's health, bombs and XP.
    /// </summary>
    public PlayerDataUI playerDataUI;

    public override void InitializePlayer(Player player)
    {
        this.playerDataUI.Initialize(player.Data);
    }

    private void Update()
    {
        // While paused, Command belongs to the pause dialog, which closes on it.
        if (!PauseManager.IsPaused && InControlDeviceManager.DefaultActionSet.CommandWasPressed)
        {
            Pause();
        }
    }
}
