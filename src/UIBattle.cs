using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The battle's in-game UI: the players' HUDs, the start countdown, messages, the score dialog
/// between rounds and the winner screen, plus IngameUI's pause dialog and continue prompt.
/// Command pauses the game and opens the pause dialog.
/// </summary>
public class UIBattle : IngameUI
{
    /// <summary>
    /// The dialog that shows battleScore when a round is finished.
    /// </summary>
    public Dialog battleDialog;
    public UIBattleScore battleScore;
    public UIBattleMessage message;
    /// <summary>
    /// The countdown before a round; activated on ROOM_START.
    /// </summary>
    public UIBattleStartTimer uiBattleStartTimer;
    /// <summary>
    /// The winner screen; it activates itself when initialized with the winner.
    /// </summary>
    public UIBattleWinner uiBattleWinner;
    /// <summary>
    /// One HUD a player slot, P1 to P4; a CPU shows in the slot of the matching P id.
    /// </summary>
    public PlayerDataUI[] playerDataUITable;

    /// <summary>
    /// Sets the round up: the score page shows player_score_table out of the settings' count, and
    /// every player of the room gets its HUD.
    /// </summary>
    public void Initialize(Dictionary<Player.ID, int> player_score_table, BattleSettings settings)
    {
        this.battleScore.Initialize(player_score_table, settings.count);

        foreach (Player player in LevelManager.Instance.Players)
        {
            if (player != null)
            {
                InitializePlayer(player);
            }
        }
    }

    /// <summary>
    /// Shows player's data in the HUD of its slot; a slot without a HUD shows nothing.
    /// </summary>
    public override void InitializePlayer(Player player)
    {
        int slot = ((int)player.Id - 1) % 4;

        if (this.playerDataUITable != null && 0 <= slot && slot < this.playerDataUITable.Length && this.playerDataUITable[slot] != null)
        {
            this.playerDataUITable[slot].Initialize(player.Data);
        }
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
