/*
 * Shows soul totals in a UI Text, using the Text's initial content as a format string. Each
 * registered soul joins a set, and its state-change event triggers a refresh. The refresh fills
 * {0} with the saved count, {1} with saved plus neutral plus collected plus damned, {2} with
 * collected and {3} with damned.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

public class Counter : MonoBehaviour, ISoulCounter
{
	Text text;
	string format;

	HashSet<Soul> souls = new HashSet<Soul>();
	
	public void Register(SoulCollectable soul)
	{
		souls.Add(soul.soul);
		
		UpdateCounter();
		
		// Registering the same soul twice adds no duplicate to the set, but does subscribe a
		// second refresh handler.
		soul.soul.OnStateChanged += s => { UpdateCounter(); };
	}
	
	public int TotalActiveSouls
	{
		get { return souls.Count; }
	}
	
	public int CountForState(SoulState state)
	{
		// Scans the whole set on each call, so one refresh makes several passes.
		return souls.Where(s => s.CurrentState == state).Count();
	}
	
	void Awake()
	{
		text = GetComponent<Text>();
		if(text == null)
		{
			text = GetComponent<Text>();
		}
		
		// The Text's authored content is kept as the format that UpdateCounter fills in.
		format = text.text;
	}

	void UpdateCounter()
	{
		var total_saved = CountForState(SoulState.Saved);
		var total_souls_remaining_and_saves = CountForState(SoulState.Saved)+CountForState(SoulState.Neutral)+CountForState(SoulState.Collected)+CountForState(SoulState.Damned);
		var souls_collected = CountForState(SoulState.Collected);
		var souls_damned = CountForState(SoulState.Damned);

		text.text = string.Format(format, total_saved, total_souls_remaining_and_saves, souls_collected, souls_damned);
	}
}
