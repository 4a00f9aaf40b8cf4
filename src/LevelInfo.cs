/*
 * Wraps one player's stored record for a level, an LInfo row held by the DBEntity base, and joins
 * it to static per-level definitions read from the "levels" text resource. On load the record is
 * checked against an HMAC-SHA1 checksum over its fields and its scores, and it is discarded on a
 * mismatch; SyncData recomputes the checksum before writing. Progress fields only ever rise, and
 * reaching Complete unlocks the next level through the owning profile. A run's score and collected
 * items stay in working values until SaveCurrentScore commits them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using System.Security.Cryptography;
using System.Text;

public class LevelInfo : DBEntity<LInfo>
{
	#region Data container extension

	/// <summary>
	/// One line of the levels resource, split on commas: name, soul count, map image and an
	/// optional item count.
	/// </summary>
	public class Data
	{
		public readonly string LevelName;
		public readonly string MapImage;
		public readonly int SoulCount;
		public readonly int ItemCount;

		public Data(string raw)
		{
			// A count that isn't a number stays 0; a line with fewer than three fields throws on
			// indexing.
			var rawSplit = raw.Split(',');
			LevelName = rawSplit[0];

			int scratch = 0;

			if(int.TryParse(rawSplit[1], out scratch))
			{
				SoulCount = scratch;
			}

			MapImage = rawSplit[2];

			if(rawSplit.Length > 3 && int.TryParse(rawSplit[3], out scratch))
			{
				ItemCount = scratch;
			}
		}
	}

	#endregion                          // Extension for data container

	const string CHECKSUM_KEY = "LEVEL_CHECKSUM_KEY_PLACEHOLDER";

	/// <summary>
	/// Shared by all instances and filled by Load on first access through AllLevelData.
	/// </summary>
	static List<Data> levelData = new List<Data>();

	/// <summary>
	/// Pending item bits not yet written to the record; null means nothing was collected since the
	/// last save.
	/// </summary>
	int? tempItemMask;
	List<LScore> scores;
	int? workingScore;

	public readonly UserProfile Profile;

	/// <summary>
	/// A record whose PlayerId differs from the player is ignored, leaving data null and IsValid
	/// false. A failed checksum clears the stored record, scores included, before dropping it.
	/// </summary>
	public LevelInfo(LInfo data, UserProfile player)
	{
		if(data.PlayerId == player.Id)
		{
			this.data = data;
			if(!CheckData())
			{
				ClearData();
				this.data = null;
			}
			else
			{
				Profile = player;
			}
		}
	}

	public LevelInfo(int levelIndex, UserProfile player)
	{
		// CreateData does nothing for an index outside 1..LevelCount, leaving data null and
		// skipping the sync.
		CreateData(levelIndex, player.Id);
		if(data != null)
		{
			Profile = player;
			SyncData();
		}
	}

	#region Items

	int ItemMask
	{
		get { return data.ItemMask; }
		set
		{
			data.ItemMask = value;
			SetDirty();
		}
	}

	bool ValueInRange(int index)
	{
		return index >= 0 && index < LevelData.ItemCount;
	}

	public bool HasItem(int index)
	{
		// Bit n of the mask marks item n; for example, mask 5 (binary 101) holds items 0 and 2.
		return ValueInRange(index) && (ItemMask & (1 << index)) != 0;
	}

	public void CollectItem(int index)
	{
		if(ValueInRange(index) && !HasItem(index))
		{
			// Builds on the pending bits, or on the stored mask when none are pending, so several
			// pickups in one run accumulate; nothing is stored until SaveCurrentScore.
			tempItemMask = (tempItemMask ?? ItemMask) | (1 << index);
		}
	}

	void SaveCollectedItems()
	{
		if(tempItemMask != null)
		{
			ItemMask = tempItemMask.Value;
			tempItemMask = null;
		}
	}

	public int ItemsCollected
	{
		get
		{
			int count = 0;
			for(int i = 0; i < LevelData.ItemCount; ++i)
			{
				if(HasItem(i))
				{
					count++;
				}
			}

			return count;
		}
	}

	#endregion                          // Level items

	#region Scores

	void FetchAllScores()
	{
		// Replaces the cached list; Scores fetches lazily and returns a copy, so callers cannot
		// change the cache.
		scores = GameData.DB.Query<LScore>("SELECT * FROM LScore WHERE LInfoId = ?", data.Id);
	}

	int ScoreTotal
	{
		get
		{
			int total = 0;
			foreach(var score in Scores)
			{
				total += score.Value;
			}

			return total;
		}
	}

	public LScore[] Scores
	{
		get
		{
			if(scores == null)
			{
				FetchAllScores();
			}

			return scores.ToArray();
		}
	}

	public LScore HighScore
	{
		get
		{
			// Picks the largest Value, or null when the level has no scores.
			return Scores.OrderBy(s => s.Value).LastOrDefault();
		}
	}

	public int CurrentScore
	{
		get { return workingScore ?? 0; }
		set
		{
			workingScore = value;
		}
	}

	public void SaveCurrentScore()
	{
		if(workingScore != null)
		{
			// The score is inserted, then scores are refetched so Scores and the checksum include
			// the new row before the record is marked dirty.
			GameData.DB.Insert(new LScore { LInfoId = data.Id, Date = DateTime.UtcNow, Value = workingScore.Value });

			SocialScore.SaveScore(workingScore.Value, LevelData.LevelName);

			ClearCurrentScore();
			FetchAllScores();
			SetDirty();
		}

		// Also, save the collected items if we have a working score
		SaveCollectedItems();
	}

	public void ClearCurrentScore()
	{
		workingScore = null;
	}

	public void ClearAllScores()
	{
		FetchAllScores();
		// The record is marked dirty only when rows were actually deleted.
		if(scores.Count > 0)
		{
			foreach(var oldScore in scores)
			{
				GameData.DB.Delete(oldScore);
			}

			scores.Clear();
			SetDirty();
		}
	}

	public override void ClearData()
	{
		// Scores are removed while data still holds the Id they are queried by.
		ClearAllScores();
		base.ClearData();
	}

	#endregion                          // Data management

	static List<Data> AllLevelData
	{
		get
		{
			// An empty list triggers the load, so a resource with no lines is read again on every
			// access.
			if(levelData.Count == 0)
			{
				// Load the levels
				Load();
			}

			return levelData;
		}
	}

	public static void Load()
	{
		TextAsset text = Resources.Load<TextAsset>("levels");
		var lines = text.text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);

		foreach(var line in lines)
		{
			var data = new Data(line);
			
			levelData.Add(data);
		}
	}

	public static bool LevelExists(int levelIndex)
	{
		// Level indices are 1-based: valid values run from 1 to LevelCount, and LevelData reads
		// entry LevelId-1.
		return levelIndex > 0 && levelIndex <= AllLevelData.Count;
	}

	public static int LevelCount
	{
		get { return AllLevelData.Count; }
	}

	public Data LevelData
	{
		get { return AllLevelData[LevelId-1]; }
	}

	public int LevelId
	{
		get { return data.LevelId; }
	}

	public LevelStatusRating GetCompletionStatus(int soulsSaved)
	{
		// Above 0.9 gives gold, above 0.3 gives silver, and anything else gives Complete; for
		// example, 10 of 12 souls is 0.83 and gives silver, while 11 of 12 is 0.917 and gives
		// gold.
		var percent = (float)soulsSaved / LevelData.SoulCount;
		if(percent > 0.9f)
		{
			return LevelStatusRating.GoldComplete;
		}
		else if(percent > 0.3f)
		{
			return LevelStatusRating.SilverComplete;
		}
	
		return LevelStatusRating.Complete;
	}

	public int SoulsSaved
	{
		get { return data.SoulsSaved; }
		set
		{
			// Only raises the count, and never above the level's soul count; the recomputed rating
			// is then passed to StatusRating, which ignores ratings that are not higher.
			if(value > SoulsSaved && value <= LevelData.SoulCount)
			{
				data.SoulsSaved = value;

				StatusRating = GetCompletionStatus(SoulsSaved);

				SetDirty();
			}
		}
	}
	
	public LevelStatusRating StatusRating
	{
		get { return (LevelStatusRating)data.StatusRating; }
		set
		{
			// Compares the enum's underlying values; a rating equal to or lower than the current
			// one is ignored.
			if(value > StatusRating)
			{
				data.StatusRating = (int)value;

				SetDirty();

				// Are we complete?  If so, tell the player profile to unlock the next level
				if(StatusRating >= LevelStatusRating.Complete)
				{
					// GetLevelInfo returns null past the last level, so the final level unlocks
					// nothing; otherwise it may create and cache the next level's record.
					LevelInfo nextLevel = Profile.GetLevelInfo(LevelId + 1);
					if(nextLevel != null)
					{
						nextLevel.StatusRating = LevelStatusRating.NotComplete;
					}
				}
			}
		}
	}

	public int Stars
	{
		get { return data.Stars; }
		set
		{
			// Stars only increase, and are capped at 5.
			if(value > Stars && value <= 5)
			{
				data.Stars = value;

				SetDirty();
			}
		}
	}

	public override void SyncData()
	{
		// The checksum is stored before the base sync, so the written row carries a hash of the
		// fields being written.
		data.Checksum = CheckSum;
		base.SyncData();
	}

	string CheckSum
	{
		get
		{
			// Accumulate all of our data into one big string (Add all the fields in the data structure)
			string accum = data.LevelId.ToString() +
				data.PlayerId.ToString() +
				SoulsSaved.ToString() +
				StatusRating.ToString() +
				Stars.ToString() +
				Scores.Length.ToString() +
				ScoreTotal.ToString()+
				ItemMask.ToString();
			
			// The fields are joined without separators, then hashed with a keyed HMAC-SHA1 and
			// Base64-encoded into a 28-character string; Scores may query the database here, and
			// pending tempItemMask bits are not included.
			using (var sha1 = new HMACSHA1(Encoding.UTF8.GetBytes(CHECKSUM_KEY)))
			{
				byte[] sha1Hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(accum));
				return Convert.ToBase64String(sha1Hash);
			}
		}
	}

	void CreateData(int levelIndex, int playerId)
	{
		if(LevelExists(levelIndex))
		{
			CreateData(new LInfo
			{
				PlayerId = playerId,
				LevelId = levelIndex,
				SoulsSaved = 0,
				StatusRating = 0,
				Stars = 0,
				Checksum = null
			});
		}
	}

	bool CheckData()
	{
		// Any stored field or score row changed without a following SyncData makes this comparison
		// fail.
		return data.Checksum == CheckSum;
	}

	public bool IsValid { get { return data != null; } }
}
