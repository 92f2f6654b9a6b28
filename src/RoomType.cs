/// <summary>
/// Kinds of room; Building is 0 and therefore the default.
/// </summary>
public enum RoomType {
    Building,
    Boss,
    Item,
    Standard,
    Start,
    Secret
}
