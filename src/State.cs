/// <summary>
/// One state of a StateContext. A state is a plain object: the context calls Enter when it becomes
/// the current state, Update once a frame while it is current, and Exit when it is left. Context
/// is the component the states drive, e.g. the enemy.
/// </summary>
public abstract class State<T> where T : UnityEngine.Component
{
	private StateContext<T> stateContext;

	/// <summary>
	/// The component this state drives. Set by the context before Enter is called.
	/// </summary>
	protected T Context
	{
		get;
		private set;
	}

	/// <summary>
	/// True while this state is the current state of its context.
	/// </summary>
	public bool ItIsCurrent
	{
		get { return this.stateContext != null && this.stateContext.CurrentState == this; }
	}

	/// <summary>
	/// Binds the state to its context; called by StateContext before Enter.
	/// </summary>
	public void Attach(StateContext<T> state_context, T context)
	{
		this.stateContext = state_context;
		this.Context = context;
	}

	public abstract void Enter();

	public abstract void Update();

	public abstract void Exit();

	/// <summary>
	/// Leaves this state for next_state. Only the current state can change the state, so a
	/// coroutine of a state that was already left changes nothing.
	/// </summary>
	public void ChangeState(State<T> next_state)
	{
		if (this.stateContext != null)
		{
			this.stateContext.ChangeState(this, next_state);
		}
	}
}
