using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A piece of loading work pumped once per frame: Execute starts it (again calls do nothing),
/// Update advances it until IsCompleted, and OnCompleted is raised once at the end. Progress runs
/// from 0 to 1; Duration is the real time in seconds since Execute.
/// </summary>
public abstract class LoadJobBase : ILoadJob
{
    private float startTime;

    protected LoadJobBase()
    {
        OnCompleted = new UnityEvent<LoadJobBase>();
    }

    public UnityEvent<LoadJobBase> OnCompleted { get; private set; }

    public bool IsExecuting { get; private set; }

    public bool IsCompleted { get; private set; }

    public float Progress { get; protected set; }

    public float Duration
    {
        get { return IsExecuting || IsCompleted ? Time.realtimeSinceStartup - startTime : 0.0f; }
    }

    public void Execute()
    {
        if (IsExecuting || IsCompleted)
        {
            return;
        }

        IsExecuting = true;
        startTime = Time.realtimeSinceStartup;
        Progress = 0.0f;

        OnExecute();
    }

    /// <summary>
    /// Advances the job by one step; does nothing before Execute or after completion.
    /// </summary>
    public void Update()
    {
        if (!IsExecuting || IsCompleted)
        {
            return;
        }

        OnUpdate();
    }

    protected abstract void OnExecute();

    protected abstract void OnUpdate();

    /// <summary>
    /// Ends the job and raises OnCompleted.
    /// </summary>
    protected void Complete()
    {
        if (IsCompleted)
        {
            return;
        }

        IsExecuting = false;
        IsCompleted = true;
        Progress = 1.0f;

        OnCompleted.Invoke(this);
    }
}
