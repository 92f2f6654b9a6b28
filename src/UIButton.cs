using InControl;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Prompt shown to a player (at a locked door, for instance): it shows the sprite bound to one of
/// the player's actions and calls back once when that action is pressed.
/// </summary>
public class UIButton : MonoBehaviour
{
    public Image button;

    private PlayerAction playerAction;
    private UnityAction onButtonPress;

    /// <summary>
    /// Shows the prompt for player_action. A later Enable replaces the callback.
    /// </summary>
    public void Enable(Player player, UnityAction on_button_press, PlayerAction player_action)
    {
        this.playerAction = player_action;
        this.onButtonPress = on_button_press;

        if (this.button != null)
        {
            InControlSpriteManager.SetupButton(player_action, this.button);
        }
        gameObject.SetActive(true);
    }

    private void Update()
    {
        // A press while the game is paused belongs to the pause menu.
        if (this.playerAction != null && this.playerAction.WasPressed && !PauseManager.IsPaused)
        {
            UnityAction on_button_press = this.onButtonPress;
            this.playerAction = null;
            this.onButtonPress = null;
            if (on_button_press != null)
            {
                on_button_press();
            }
        }
    }
}
