using InControl;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Puts the sprite of an action's binding on a button prompt. The sprites are Resources
/// "InControl/Buttons/&lt;binding name&gt;" (Space, Escape, Action1...); a binding without one
/// leaves the image blank.
/// </summary>
public static class InControlSpriteManager
{
    public const string SpritePath = "InControl/Buttons/";

    /// <summary>
    /// Shows the binding of the kind of input the action was last used with (a key or a device
    /// control), or its first binding when none of that kind exists.
    /// </summary>
    public static void SetupButton(PlayerAction player_action, Image button)
    {
        BindingSource shown_binding = null;
        foreach (BindingSource binding in player_action.Bindings)
        {
            if (shown_binding == null || (binding.BindingSourceType == player_action.LastInputType && shown_binding.BindingSourceType != player_action.LastInputType))
            {
                shown_binding = binding;
            }
        }

        button.sprite = shown_binding == null ? null : Resources.Load<Sprite>(SpritePath + shown_binding.Name);
    }
}
