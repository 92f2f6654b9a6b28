/// <summary>
/// Component that holds and runs the current state for a Bandit.
/// </summary>
public class BanditStateContext : StateContext<Bandit> { }
