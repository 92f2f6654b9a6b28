/// <summary>
/// A unit of loading work that exposes completion, progress and duration, and can execute and
/// update.
/// </summary>
public interface ILoadJob
{
    bool IsCompleted { get; }

    float Progress { get; }
    float Duration { get; }

    void Execute();
    void Update();
}
