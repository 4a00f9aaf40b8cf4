using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Base of the gameplay scripts that stop while the game is paused. Pausing disables every enabled
/// one, so its Update and FixedUpdate stop; un-pausing enables again just those it disabled.
/// </summary>
public class PauseBehaviour : MonoBehaviour
{
	static bool gamePaused;
	static List<PauseBehaviour> pausedBehaviours = new List<PauseBehaviour>();

	public static bool GamePaused
	{
		get { return gamePaused; }
		set
		{
			if(value == gamePaused)
			{
				return;
			}

			gamePaused = value;
			if(gamePaused)
			{
				foreach(var behaviour in FindObjectsOfType<PauseBehaviour>())
				{
					behaviour.Pause();
				}
			}
			else
			{
				// Those destroyed while paused (a scene load) compare equal to null and are skipped.
				foreach(var behaviour in pausedBehaviours)
				{
					if(behaviour != null)
					{
						behaviour.enabled = true;
					}
				}

				pausedBehaviours.Clear();
			}
		}
	}

	void Pause()
	{
		if(enabled)
		{
			enabled = false;
			pausedBehaviours.Add(this);
		}
	}

	/// <summary>
	/// One that starts while the game is paused starts paused.
	/// </summary>
	protected virtual void Start()
	{
		if(gamePaused)
		{
			Pause();
		}
	}
}
