using UnityEngine;

public interface IPlayerActions
{
    /// <summary>
    /// As in InControl, IsPressed is true while the button is held, and WasPressed only in the
    /// frame the press starts.
    /// </summary>
    bool UseBombIsPressed { get; }
    bool UseBombWasPressed { get; }

    bool UseSpecialIsPressed { get; }
    bool UseSpecialWasPressed { get; }

    /// <summary>
    /// These actions expose only WasPressed, so a held press cannot be detected through this
    /// interface.
    /// </summary>
    bool UseAbilityWasPressed { get; }
    bool UseConsumableWasPressed { get; }

    bool CommandWasPressed { get; }
    
    bool LeftBumperWasPressed { get; }
    bool RightBumperWasPressed { get; }

    /// <summary>
    /// Represents the value of the directional movement as a Vector2.
    /// </summary>
    Vector2 DirectionValue { get; }

    /// <summary>
    /// Represents the value of the Horizontal directional movement' as a float.
    /// </summary>
    float DirectionX { get; }

    /// <summary>
    /// Represents the value of the Vertical directional movement' as a float.
    /// </summary>
    float DirectionY { get; }
}
