/*
 * Runs one level. It keeps the set of registered souls, turns saved souls into a score and plays a
 * sound for each soul state change. It counts down the timer and, at the exit gate or when time
 * runs out, builds a CompletionInfo snapshot with the time bonus. The score is mirrored into the
 * profile's current LevelInfo when one exists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public sealed class GameLevel : PauseBehaviour, ISoulCounter
{
	public AudioSource levelComplete;
	public AudioSource levelFailed;

	public AudioSource soulCollected;
	public AudioSource soulDamned;
	public AudioSource soulSaved;
	public AudioSource soulSavedFinal;

	/// <summary>
	/// Filled by Register, which each SoulCollectable calls from its Start; the HashSet ignores a
	/// soul registered twice.
	/// </summary>
	HashSet<Soul> souls = new HashSet<Soul>();
	int? timeBonus;

	/// <summary>
	/// Static, so the snapshot outlives a scene load and can be read by the next scene; Awake
	/// resets it when a level starts.
	/// </summary>
	static CompletionInfo lastLevelCompleted = null;
	public static CompletionInfo LastLevelCompleted
	{
		get { return lastLevelCompleted; }
	}
		
	LevelInfo levelInfo;

	event System.Action<int> onScoreUpdate;
	public event System.Action<int> OnScoreUpdate
	{ 
		add { onScoreUpdate += value; }
		remove { onScoreUpdate -= value; }
	}

	event System.Action<CompletionInfo> onLevelComplete;
	public event System.Action<CompletionInfo> OnLevelComplete
	{
		add { onLevelComplete += value; }
		remove { onLevelComplete -= value; }
	}

	public int currentScore = 0;
	public int pointsPerSoulSaved = 100;
	public int pointsPerSecondRemaining = 56;
	public float timeRemaining = 60f;

	int BaseScore
	{
		get { return CountForState(SoulState.Saved) * pointsPerSoulSaved; }
	}

	/// <summary>
	/// The time bonus is fixed only by its first assignment, and later assignments are ignored.
	/// Negative values are clamped to 0, and a positive bonus is added once to the LevelInfo score.
	/// Example: 12.4 s left at 56 points per second rounds to 694.
	/// </summary>
	int TimeBonus
	{
		get { return timeBonus != null ? timeBonus.Value : 0; }
		set 
		{
			if (timeBonus == null)
			{
				timeBonus = Mathf.Max(0, value);
				if (timeBonus != null && timeBonus > 0 && levelInfo != null)
					levelInfo.CurrentScore += timeBonus.Value;
			}
		}
	}

	public void Register(SoulCollectable soul)
	{
		souls.Add(soul.soul);
		soul.soul.OnStateChanged += SoulChanged;
	}

	public int TotalActiveSouls
	{
		get { return souls.Count; }
	}

	public int CountForState(SoulState state)
	{
		return souls.Where(s => s.CurrentState == state).Count();
	}

	/// <summary>
	/// The score is recomputed from the number of saved souls rather than incremented. For example,
	/// 3 saved souls at 100 points each set the score to 300, which is pushed to LevelInfo and to
	/// score listeners such as ExitGate.
	/// </summary>
	void SoulChanged(Soul soul)
	{		
		if (soul.CurrentState == SoulState.Saved)
		{
			currentScore = BaseScore;

			if (levelInfo != null)
				levelInfo.CurrentScore = currentScore;

			if (onScoreUpdate != null)
				onScoreUpdate(currentScore);
		}

		switch(soul.CurrentState)
		{
			case SoulState.Saved:
				// Plays the final sound only when every registered soul is in the Saved state.
				if (CountForState(SoulState.Saved) == TotalActiveSouls)
					soulSavedFinal.Play();
				else
					soulSaved.Play();
				break;
			case SoulState.Damned: soulDamned.Play(); break;
			case SoulState.Collected: soulCollected.Play(); break;
		}
	}

	/// <summary>
	/// Reached from ExitGate or from Update when the timer hits zero. TimeBonus must be set before
	/// CompletionInfo is built so the snapshot carries it, and with no time left the bonus is 0.
	/// </summary>
	public void LevelComplete()
	{
		if (timeRemaining > 0)
			levelComplete.Play();
		else
			levelFailed.Play();

		// Disabling stops Update, so the countdown cannot call LevelComplete again.
		enabled = false;
			
		TimeBonus = Mathf.RoundToInt(timeRemaining * pointsPerSecondRemaining);			

		currentScore = BaseScore + TimeBonus;

		var info = new CompletionInfo(BaseScore, TimeBonus, timeRemaining, CountForState(SoulState.Saved), levelInfo);
		lastLevelCompleted = info;

		if (onLevelComplete != null)
			onLevelComplete(info);
	}

	/// <summary>
	/// Takes the profile's current level, if any, and clears its running score so this attempt
	/// starts from zero.
	/// </summary>
	void Awake()
	{
		// Clear static last_level_info in case current load is Results if need be.
		lastLevelCompleted = null;

		levelInfo = UserProfile.Current.CurrentLevel;

		if (levelInfo != null)
			levelInfo.ClearCurrentScore();
	}

	void Update()
	{
		timeRemaining -= Time.deltaTime;
		if (timeRemaining <= 0)
			LevelComplete();
	}

	/// <summary>
	/// Immutable record of a finished level. A rating is computed, and SoulsSaved is written back
	/// to LevelInfo, only when time remained and a LevelInfo exists; otherwise the rating stays
	/// NotComplete.
	/// </summary>
	public class CompletionInfo
	{
		public readonly int BaseScore;
		public readonly int TimeBonus;
		public readonly float TimeRemaining;
		public readonly int SoulsSaved;
		public readonly LevelInfo LevelInfo;
		public readonly LevelStatusRating CompletionRating = LevelStatusRating.NotComplete;

		int multiplier = 1;

		public CompletionInfo(int baseScore, int timeBonus, float timeRemaining, int soulsSaved, LevelInfo levelInfo)
		{
			BaseScore = baseScore;
			TimeBonus = timeBonus;
			TimeRemaining = timeRemaining;
			SoulsSaved = soulsSaved;

			LevelInfo = levelInfo;

			if (LevelInfo != null && timeRemaining > 0)
			{
				LevelInfo.SoulsSaved = soulsSaved;
				CompletionRating = LevelInfo.GetCompletionStatus(soulsSaved);
			}
		}

		/// <summary>
		/// Example: base 300, bonus 694 and multiplier 2 give (300 + 694) × 2 = 1988.
		/// </summary>
		public int TotalScore
		{
			get { return Mathf.RoundToInt((BaseScore + TimeBonus) * Multiplier); }
		}

		public int Multiplier 
		{ 
			get { return multiplier; }
			// Values below 1 are raised to 1, so the multiplier can never shrink the score.
			set { multiplier = Mathf.Max(1, value); }
		}

		/// <summary>
		/// Replaces the level's current score with the multiplied total before saving it.
		/// </summary>
		public void SaveScore()
		{
			if (LevelInfo != null)
			{
				LevelInfo.CurrentScore = TotalScore;
				LevelInfo.SaveCurrentScore();
			}
		}
	}

}
