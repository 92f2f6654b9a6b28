/*
 * Applies one binding to an InControl player action.
 */
using InControl;

public interface IPlayerActionBinding {
    void Apply(PlayerAction player_action);
}
