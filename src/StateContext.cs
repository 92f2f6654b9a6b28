using CoreTaf;
using UnityEngine;

/// <summary>
/// Runs one state at a time for the component T on the same object: the current state is updated
/// every frame. A change asked for while a state runs its Enter or Update takes effect when that
/// call returns, so the rest of the call cannot undo the new state; a change asked for from
/// elsewhere (a coroutine) takes effect at once. The last change asked for wins.
/// </summary>
public class StateContext<T> : MonoBehaviour, IStateContext where T : Component
{
	private State<T> currentState;
	private State<T> nextState;
	private T context;
	private bool itIsRunningState;
	private bool itIsDisposed;

	/// <summary>
	/// The state now running, or null before SetInitialState and after Dispose.
	/// </summary>
	public State<T> CurrentState
	{
		get { return this.currentState; }
	}

	/// <summary>
	/// The component the states drive, found on this object.
	/// </summary>
	public T Context
	{
		get
		{
			if (this.context == null)
			{
				this.context = GetComponent<T>();
			}
			return this.context;
		}
	}

	/// <summary>
	/// Enters the first state. A context that already runs a state changes to it instead.
	/// </summary>
	public void SetInitialState(State<T> state)
	{
		this.itIsDisposed = false;
		if (this.currentState != null)
		{
			ForceState(state);
			return;
		}
		Enter(state);
	}

	/// <summary>
	/// Changes to state whatever state runs now; used by the context's owner, e.g. when an enemy
	/// is hit.
	/// </summary>
	public void ForceState(State<T> state)
	{
		if (this.itIsDisposed)
		{
			return;
		}
		if (this.itIsRunningState)
		{
			this.nextState = state;
			return;
		}
		Switch(state);
	}

	/// <summary>
	/// Changes from the state from to next_state; ignored when from is no longer current.
	/// </summary>
	public void ChangeState(State<T> from, State<T> next_state)
	{
		if (from != this.currentState)
		{
			return;
		}
		ForceState(next_state);
	}

	/// <summary>
	/// Exits the current state and stops running states, e.g. when the enemy dies.
	/// </summary>
	public void Dispose()
	{
		if (this.currentState != null && !this.itIsDisposed)
		{
			State<T> state = this.currentState;
			this.currentState = null;
			this.nextState = null;
			state.Exit();
		}
		this.itIsDisposed = true;
	}

	/// <summary>
	/// A context destroyed with its room exits its state, so the listeners the state added on the level go too.
	/// </summary>
	protected virtual void OnDestroy()
	{
		Dispose();
	}

	protected virtual void Update()
	{
		if (this.currentState == null || this.itIsDisposed)
		{
			return;
		}
		Run(this.currentState, false);
	}

	private void Switch(State<T> state)
	{
		State<T> previous_state = this.currentState;
		this.currentState = null;
		if (previous_state != null)
		{
			previous_state.Exit();
		}
		if (this.itIsDisposed)
		{
			return;
		}
		Enter(state);
	}

	private void Enter(State<T> state)
	{
		this.currentState = state;
		if (state == null)
		{
			return;
		}
		state.Attach(this, this.Context);
		Run(state, true);
	}

	/// <summary>
	/// Calls Enter or Update of state, then applies a change asked for during the call.
	/// </summary>
	private void Run(State<T> state, bool it_enters)
	{
		this.itIsRunningState = true;
		try
		{
			if (it_enters)
			{
				state.Enter();
			}
			else
			{
				state.Update();
			}
		}
		finally
		{
			this.itIsRunningState = false;
		}

		if (this.nextState != null)
		{
			State<T> next_state = this.nextState;
			this.nextState = null;
			Switch(next_state);
		}
	}
}
