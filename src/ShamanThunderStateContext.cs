/// <summary>
/// State machine component that binds the generic StateContext to ShamanThunder and adds no
/// members.
/// </summary>
public class ShamanThunderStateContext : StateContext<ShamanThunder> {
}
