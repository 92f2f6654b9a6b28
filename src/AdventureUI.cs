using UnityEngine;

/// <summary>
/// The adventure mode's in-game UI: the player's HUD, plus IngameUI's pause dialog, countdown and
/// fade. The HUD follows the player spawned in the room; Command pauses the game and opens the
/// pause dialog.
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

    private void Start()
    {
        // The room's scene manager may have spawned the player before this starts.
        if (LevelManager.Instance.Player != null)
        {
            InitializePlayer(LevelManager.Instance.Player);
        }
        GameManager.Instance.GameEvent.AddListener(OnGameEvent);
    }

    protected override void OnDestroy()
    {
        GameManager.Instance.GameEvent.RemoveListener(OnGameEvent);
        base.OnDestroy();
    }

    private void Update()
    {
        // While paused, Command belongs to the pause dialog, which closes on it.
        if (!PauseManager.IsPaused && InControlDeviceManager.DefaultActionSet.CommandWasPressed)
        {
            Pause();
        }
    }

    private void OnGameEvent(GameEventType evt, GameEventMessage msg)
    {
        PlayerEventMessage player_event_message;
        if (evt == GameEventType.PLAYER_SPAWN && msg != null && msg.As<PlayerEventMessage>(out player_event_message))
        {
            InitializePlayer(player_event_message.Sender);
        }
    }
}
