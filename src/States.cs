/*
 * A state machine over StateType: StateManager keeps one BaseState per type, filled in by
 * Initialize, and forwards Tick and UnscaleTick to the current state. On Change, Exit runs on the
 * old state with the new type, then Enter runs on the new state with the previous type.
 */
using System.Collections.Generic;

internal abstract class BaseState
{
	public virtual void Enter(StateType preStateType)
	{
	}

	public virtual void UnscaleTick(float delta)
	{
	}

	public virtual void Tick(float delta)
	{
	}

	public virtual void Exit(StateType nextStateType)
	{
	}
}
internal class StateManager : Singleton<StateManager>
{
	private Dictionary<StateType, BaseState> dictState = new Dictionary<StateType, BaseState>();

	public StateType currStateType { get; private set; }

	public BaseState currState { get; private set; }

	public void Initialize()
	{
		dictState.Add(StateType.Login, new SttLogin());
		dictState.Add(StateType.Loading, new SttLoading());
		dictState.Add(StateType.World, new SttWorld());
		currStateType = StateType.None;
	}

	public void Change(StateType type)
	{
		// Asking for the current type does nothing, so a state is never exited and re-entered into
		// itself.
		if (currStateType == type)
		{
			return;
		}
		if (currState != null)
		{
			currState.Exit(type);
		}
		// The type must have been registered in Initialize, or the dictionary indexer throws
		// KeyNotFoundException.
		currState = dictState[type];
		StateType stateType = currStateType;
		currStateType = type;
		currState.Enter(stateType);
	}

	public void UnscaleTick(float delta)
	{
		// Change must have run at least once first, since currState is null until then.
		currState.UnscaleTick(delta);
	}

	public void Tick(float delta)
	{
		currState.Tick(delta);
	}
}
