/// <summary>
/// Room sizes ordered Small, Medium and Big, with None as 0.
/// </summary>
public enum RoomSize {
    None,
    Small,
    Medium,
    Big
}
