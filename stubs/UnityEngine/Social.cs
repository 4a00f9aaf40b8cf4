// Stand-in for the engine's Social API (sign-in and leaderboards). No sign-in service can be had
// here: authentication answers false, and a reported score is kept and answered false.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Social
	{
		public static readonly LocalUser localUser = new LocalUser();
		public static readonly SocialPlatform Active = new SocialPlatform();
	}

	public sealed class LocalUser
	{
		public void Authenticate(Action<bool> callback) { callback(false); }
	}

	public sealed class SocialPlatform
	{
		/// <summary>Every score sent, with its leaderboard.</summary>
		public readonly List<KeyValuePair<long, string>> reportedScores = new List<KeyValuePair<long, string>>();

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			reportedScores.Add(new KeyValuePair<long, string>(score, board));
			callback(false);
		}
	}
}
