/*
 * Holds a soul's state and raises OnStateChanged only when the value actually changes, so
 * assigning the same state notifies no one.
 */
using UnityEngine;

public class Soul
{
	SoulState currentState;
	public SoulState CurrentState
	{
		get { return currentState; }
		set
		{
			if (value != currentState)
			{
				currentState = value;
				if (onStateChanged != null)
					onStateChanged(this);
			}
		}
	}

	event System.Action<Soul> onStateChanged;
	public event System.Action<Soul> OnStateChanged
	{
		add { onStateChanged += value; }
		remove { onStateChanged -= value; }
	}
}
