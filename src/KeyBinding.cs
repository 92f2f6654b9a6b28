/*
 * A binding record from a key to a control; Apply adds the from key as a default binding on the
 * given action.
 */
using InControl;

public class KeyBinding : IPlayerActionBinding {
    public Key from;
    public InputControlType to;
    public bool isDefaultBinding;


    public void Apply(PlayerAction player_action) {
        if (this.isDefaultBinding) {
            player_action.AddDefaultBinding(from);
        } else {
            player_action.AddDefaultBinding(from);
        }
    }
}
