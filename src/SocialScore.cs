using UnityEngine;

public static class SocialScore {

	private static int? lastScore = null;

	/// <summary>
	/// Public method to report score to Google Play or Game Center
	/// </summary>
	/// <param name="score">Score to report.</param>
	/// <param name="levelName">Name of the level / leaderboard.</param>
	public static void SaveScore (int score, string levelName) {
		lastScore = score;
		// levelName is used as the leaderboard id. The result arrives later in ScoreReported.
		Social.Active.ReportScore(score, levelName, ScoreReported);
	}

	/// <summary>
	/// Method that allows to share the last score to wherever
	/// Currently not used.
	/// </summary>
	/// <returns>Whether it was possible to share</returns>
	public static bool ShareLastScore () {
		if (lastScore != null) {
			lastScore = null;
		}

		return false;
	}

	/// <summary>
	/// Only failures are logged.
	/// </summary>
	private static void ScoreReported (bool success) {
		if (!success) {
			Debug.Log ("Score reporting failed");
		}
	}
}
