/// <summary>
/// Session states; Uninitialized is 0 and the default, followed by Open and Locked.
/// </summary>
public enum SessionState {
    Uninitialized,
    Open,
    Locked
}
