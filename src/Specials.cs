/*
 * Reads special item definitions from the "specials" resource on first access, one pipe-separated
 * line each: name, description, high-currency cost and low-currency cost. At most the first 32
 * lines are used, so each definition index fits a bit of the int masks that UserProfile keeps.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class Specials
{
	#region Definition extension

	public class Definition
	{
		public readonly string Name;
		public readonly string Description;
		public readonly int HighCurrencyCost;
		public readonly int LowCurrencyCost;

		public Definition(string raw)
		{
			var rawSplit = raw.Split('|');
			Name = rawSplit[0];
			Description = rawSplit[1];
			// int.Parse throws on a non-numeric cost, and a line with fewer than four fields
			// throws on indexing.
			HighCurrencyCost = int.Parse(rawSplit[2]);
			LowCurrencyCost = int.Parse(rawSplit[3]);
		}
	}

	#endregion

	public Specials()
	{
	}

	static List<Definition> definitions = new List<Definition>();

	public static List<Definition> Definitions
	{
		get
		{
			if(definitions.Count == 0)
			{
				Load();
			}

			return definitions;
		}
	}

	public static void Load()
	{
		TextAsset text = Resources.Load<TextAsset>("specials");
		var lines = text.text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);

		// Capped at 32, since 1 << index only has 32 distinct bits in an int.
		for(int i = 0; i < Mathf.Min(32, lines.Length); ++i)
		{
			var line = lines[i];
			var definition = new Definition(line);
			
			definitions.Add(definition);
		}
	}
}
