/// <summary>
/// State machine host that TomahawkNative requires. TomahawkNative forces its states from outside
/// when its shield is hit or when it chooses an action.
/// </summary>
public class TomahawkNativeStateContext : StateContext<TomahawkNative>
{
}
