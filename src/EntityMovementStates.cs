/*
 * Tracks an entity's movement as three layered enums (main state, sub-state and sub-sub-state),
 * each paired with the value it held before its last change. Setting any level to a different
 * value first saves the old value as previous and then calls AnyStateChanged. Only main-state
 * changes raise StateChanged, and they do so after both fields are updated. Clone copies all six
 * values into a new object that has no event subscribers.
 */
using UnityEngine;
using System;

// keeps track of states of the entity
public class EntityMovementStates
{
	public enum State
	{
		Idle,
		Spawning,
		Walking,
		BeingBlown,
		Jumping,
		Dead,
		Falling,
		Landing
	}
	
	public enum SubState
	{
		None,
		AboutToBeBlown,
		AboutToJump
	}
	
	public enum SubSubState
	{
		None,
		AboutToBeTurned
	}
	
	private State state;
	private SubState subState;
	private SubSubState subSubState;
	
	public State PreviousState { get; private set; }
	
	public class StateChangedEventArgs : EventArgs
	{
		public StateChangedEventArgs (State state, State previousState)
		{
			State = state;
			PreviousState = previousState;
		}
		
		public State State { get; private set; }
		public State PreviousState { get; private set; }
	}
	
	public event EventHandler<StateChangedEventArgs> StateChanged;
	public State CurrentState
	{
		get
		{
			return state;
		}
		set
		{
			// Assigning the current value does nothing, so PreviousState keeps the last distinct
			// state and no event fires.
			if(state == value)
			{
				return;
			}
			PreviousState = state;
			state = value;
			if(StateChanged != null)
			{
				StateChanged(this, new StateChangedEventArgs(state, PreviousState));
			}
			AnyStateChanged();
		}
	}
	public SubState PreviousSubState { get; private set; }
	public SubState CurrentSubState
	{
		get
		{
			return subState;
		}
		set
		{
			if(subState == value)
			{
				return;
			}
			PreviousSubState = subState;
			subState = value;
			AnyStateChanged();
		}
	}
	
	public SubSubState PreviousSubSubState { get; private set; }
	public SubSubState CurrentSubSubState
	{
		get
		{
			return subSubState;
		}
		set
		{
			if(subSubState == value)
			{
				return;
			}
			PreviousSubSubState = subSubState;
			subSubState = value;
			AnyStateChanged();
		}
	}

	/// <summary>
	/// The initializer writes backing fields directly, so no setter logic, event or AnyStateChanged
	/// call runs.
	/// </summary>
	public EntityMovementStates Clone()
	{
		return new EntityMovementStates
		{ 
			state = CurrentState,
			subState = CurrentSubState,
			subSubState = CurrentSubSubState,
			PreviousState = PreviousState,
			PreviousSubState = PreviousSubState,
			PreviousSubSubState = PreviousSubSubState
		};
	}
	
	/// <summary>
	/// New instances start in Spawning, while PreviousState defaults to Idle, the enum's first
	/// value.
	/// </summary>
	public EntityMovementStates ()
	{
		state = State.Spawning;
		subState = SubState.None;
		subSubState = SubSubState.None;
	}
	
	private void AnyStateChanged()
	{
	}
	
	public override string ToString ()
	{
		// GetHashCode()%10 yields a short tag from -9 to 9, so distinct instances can share it.
		return string.Format("{0} movement state: {1},{2},{3}",GetHashCode()%10,CurrentState,CurrentSubState,CurrentSubSubState);
	}
}
