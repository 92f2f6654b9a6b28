/*
 * A serializable pair of control types; Apply adds the to control as a default binding on the
 * given action.
 */
using InControl;

[System.Serializable]
public struct InputControlTypeMapping : IPlayerActionBinding {
    public InputControlType from;
    public InputControlType to;

    public void Apply(PlayerAction player_action) {
        player_action.AddDefaultBinding(this.to);
    }
}
