/*
 * Represents a player profile stored as a UProfile row through DBEntity, together with its
 * LevelInfo records, owned and equipped specials held as bit masks, currency counts and a
 * persistent shuffled order of quiz questions. Profiles are loaded once into a static list, and
 * each is verified against an HMAC-SHA1 checksum. Current picks the profile named "Default",
 * creating it if needed. SyncData writes the question queue into the row and refreshes the
 * checksum before the base write, so both must be current at that point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

using UnityEngine;

public class UserProfile : DBEntity<UProfile>
{
	const string CHECKSUM_KEY = "PROFILE_CHECKSUM_KEY_PLACEHOLDER";

	Dictionary<int, LevelInfo> levelInfo;
	LevelInfo currentLevel;

	/// <summary>
	/// A loaded row that fails its checksum is cleared along with all its level records, and data
	/// is left null, which GetProfiles uses to skip it.
	/// </summary>
	private UserProfile(UProfile data)
	{
		this.data = data;
		if(!CheckData())
		{
			ClearData();
			this.data = null;
		}
		else
		{
			CreateQuestionQueue();
		}
	}

	private UserProfile(string name)
	{
		// The queue is built before SyncData, because SyncData serialises it into the row and
		// hashes it.
		CreateData(name);
		CreateQuestionQueue();
		SyncData();
	}

	#region Level information

	void FetchLevelInfo()
	{
		if(levelInfo == null)
		{
			levelInfo = new Dictionary<int, LevelInfo>();
			// Built once per profile. Records that fail their own checks are dropped, and any
			// later record for a level already seen is cleared from the store, so the first one
			// the query returns is kept.
			foreach(var info in GameData.DB.Query<LInfo>("SELECT * FROM LInfo WHERE PlayerId = ?", data.Id))
			{
				// Validate the data here
				var linfo = new LevelInfo(info, this);
				if(linfo.IsValid)
				{
					if(levelInfo.ContainsKey(info.LevelId))
					{
						linfo.ClearData();
					}
					else
					{
						levelInfo.Add(info.LevelId, linfo);
					}
				}
			}
		}
	}

	public LevelInfo CurrentLevel
	{
		get { return currentLevel; }
	}

	public void SetCurrentLevel(int levelIndex)
	{
		var level = GetLevelInfo(levelIndex);
		if(level != null)
		{
			currentLevel = level;
		}
	}

	public LevelInfo GetLevelInfo(int levelIndex)
	{
		if(LevelInfo.LevelExists(levelIndex))
		{
			FetchLevelInfo();
		
			// A valid level without a record gets a fresh one, which is cached here.
			if(levelInfo.ContainsKey(levelIndex))
			{
				return levelInfo[levelIndex];
			}
			
			var newInfo = new LevelInfo(levelIndex, this);
			levelInfo.Add(levelIndex, newInfo);
			
			return newInfo;
		}

		return null;
	}

	public void ResetLevel(int levelIndex)
	{
		FetchLevelInfo();
		if(levelInfo.ContainsKey(levelIndex))
		{
			// The current level is released if it is the one being reset, so it no longer points
			// at a cleared record.
			if(currentLevel != null && currentLevel.LevelId == levelIndex)
			{
				currentLevel = null;
			}

			levelInfo[levelIndex].ClearData();
			levelInfo.Remove(levelIndex);
		}
	}

	public void ResetAllLevels()
	{
		FetchLevelInfo();
		currentLevel = null;

		foreach(var info in levelInfo.Values)
		{
			info.ClearData();
		}

		levelInfo.Clear();
	}

	public override void ClearData()
	{
		// Level records are cleared before the profile's own row.
		ResetAllLevels();
		base.ClearData();
	}

	#endregion                          // Level information

	#region Specials

	int SpecialsMask
	{
		get { return data.SpecialsMask; }
		// This setter does not mark the record dirty; PurchaseSpecial and ClearSpecials call
		// SetDirty themselves.
		set { data.SpecialsMask = value; }
	}

	public int EquippedMask
	{
		get { return data.EquippedMask; }
		private set
		{
			// Equipped bits are masked by owned bits, so unowned specials cannot be equipped; for
			// example, owning 0b011 and requesting 0b110 stores 0b010.
			value &= SpecialsMask;
			if(value != data.EquippedMask)
			{
				data.EquippedMask = value;
				SetDirty();
			}
		}
	}

	bool ValueInRange(int index)
	{
		return index >= 0 && index < Specials.Definitions.Count;
	}

	public bool HasSpecial(int index)
	{
		return ValueInRange(index) && (SpecialsMask & (1 << index)) != 0;
	}

	public int CurrencyRequiredForSpecial(int index, bool lowCurrency)
	{
		// No range check here; an index outside the definitions throws from the list indexer.
		var def = Specials.Definitions[index];
		return lowCurrency ? def.LowCurrencyCost : def.HighCurrencyCost;
	}

	public bool CanPurchaseSpecial(int index, bool lowCurrency)
	{
		// ValueInRange runs first, so the cost lookup is reached only with a valid index.
		return ValueInRange(index) &&
			CurrencyRequiredForSpecial(index, lowCurrency) <= (lowCurrency ? LowCurrencyCount : HighCurrencyCount);
	}

	public void PurchaseSpecial(int index, bool useLowCurrency)
	{
		// An owned special is never charged again; for example, a cost of 30 paid from 50 low
		// currency leaves 20 and sets that bit.
		if(!HasSpecial(index) && CanPurchaseSpecial(index, useLowCurrency))
		{
			var cost = CurrencyRequiredForSpecial(index, useLowCurrency);
			if(useLowCurrency)
			{
				LowCurrencyCount -= cost;
			}
			else
			{
				HighCurrencyCount -= cost;
			}

			SpecialsMask |= 1 << index;
			
			SetDirty();
		}
	}

	public void ClearSpecials()
	{
		if(SpecialsMask != 0)
		{
			SpecialsMask = 0;
			// Equipped bits are cleared too; that setter marks the record dirty only if its value
			// changed.
			EquippedMask = 0;
			SetDirty();
		}
	}

	public bool GetSpecialEquipped(int index)
	{
		return ValueInRange(index) && (EquippedMask & (1 << index)) != 0;
	}

	public void SetSpecialEquipped(int index, bool equipped)
	{
		if(ValueInRange(index))
		{
			int newValue = EquippedMask;
			if(equipped)
			{
				newValue |= (1 << index);
			}
			else
			{
				newValue &= ~(1 << index);
			}

			EquippedMask = newValue;
		}	
	}

	#endregion                          // Specials

	#region Information manipulation

	static UserProfile currentProfile;
	static List<UserProfile> userProfiles;

	public static UserProfile Current
	{
		get
		{
			if(currentProfile == null)
			{
				// The first read loads all profiles and takes the one named "Default", creating it
				// if it is absent.
				currentProfile = GetProfiles().Find(p => p.Name == "Default") ?? CreateProfile("Default");
			}

			return currentProfile;
		}
		set
		{
			if(currentProfile != null)
			{
				// The outgoing profile is synced before it is replaced.
				currentProfile.SyncData();
			}

			currentProfile = value;
		}
	}

	public static List<UserProfile> GetProfiles()
	{
		if(userProfiles == null)
		{
			userProfiles = new List<UserProfile>();

			var profiles = GameData.DB.Table<UProfile>();
			foreach(var uprofile in profiles)
			{
				var user = new UserProfile(uprofile);
				// Profiles whose checksum failed have null data and are left out.
				if(user.data != null)
				{
					userProfiles.Add(user);
				}
			}
		}

		return userProfiles;
	}


	public static UserProfile CreateProfile(string name)
	{
		var profiles = GetProfiles();

		// Create the DB entry for this profile
		UserProfile profile = new UserProfile(name);

		profiles.Add(profile);
		return profile;
	}

	public string Name
	{
		get	{ return data.Name; }
		set
		{
			data.Name = value;
			SetDirty();
		}
	}

	#endregion							// Public interface

	#region Question handling

	public QuizQuestion GetNextQuestion()
	{
		return QuizQuestion.Get(NextQuestion());
	}

	/// <summary>
	/// Stays -1 until the first question is drawn; it is held only in memory, not in the row.
	/// </summary>
	int lastQuestion = -1;

	public int LastQuestion
	{
		get { return lastQuestion; }
	}

	int NextQuestion()
	{
		bool success = false;
		// Refills when the queue is empty and skips entries that don't parse as integers, such as
		// an empty field in a stored queue; with no questions loaded, the refill adds nothing and
		// Dequeue throws.
		do {
			// Get a fresh queue if we need to, then return the top entry
			if(questionQueue.Count == 0)
			{
				PopulateQuestionQueue();
			}

			// Validate the parse of the next question id here...
			success = int.TryParse(questionQueue.Dequeue(), out lastQuestion);
		} while (!success);

		SetDirty();
		return lastQuestion;
	}

	Queue<string> questionQueue;

	void CreateQuestionQueue()
	{
		// If we have a raw question queue, load from the string
		if(!string.IsNullOrEmpty(data.QuestionQueue))
		{
			// Stored as comma-separated indices; for example, "4,0,2" resumes with question 4.
			questionQueue = new Queue<string>(data.QuestionQueue.Split(','));
		}
		else
		{
			// Generate a random order that we're gonna ask the questions
			questionQueue = new Queue<string>();
			PopulateQuestionQueue();
		}
	}

	void PopulateQuestionQueue()
	{
		var questionCount = QuizQuestion.Count;

		// Includes all items in the range
		var rawList = Enumerable.Range(0, questionCount).ToList();
		for(int i = 0; i < questionCount; ++i)
		{
			// Removes each picked index from the pool, so every question index is enqueued exactly
			// once, in random order.
			var index = UnityEngine.Random.Range(0, rawList.Count);
			questionQueue.Enqueue(rawList[index].ToString());
			rawList.RemoveAt(index);
		}
	}

	#endregion					// Question handling

	#region DB Operations

	public int Id
	{
		get { return data.Id; }
	}

	public bool HasSeenTutorial
	{
		get { return data.HasSeenTutorial != 0; }
		set
		{
			int iValue = value ? 1 : 0;
			if(iValue != data.HasSeenTutorial)
			{
				Debug.Log("Setting HaseSeenTutorial : " + iValue);
				data.HasSeenTutorial = iValue;
				SetDirty();
			}
		}
	}

	public int SmiteCount
	{
		get { return data.SmiteCount; }
		set
		{
			data.SmiteCount = value;
			SetDirty();
		}
	}

	public int LowCurrencyCount
	{
		get { return data.LowCurrencyCount; }
		set
		{
			data.LowCurrencyCount = value;
			SetDirty();
		}
	}

	public int HighCurrencyCount
	{
		get { return data.HighCurrencyCount; }
		set
		{
			data.HighCurrencyCount = value;
			SetDirty();
		}
	}

	public override void SyncData()
	{
		// Serialised first, because CheckSum hashes data.QuestionQueue.
		data.QuestionQueue = string.Join(",", questionQueue.ToArray());
		data.Checksum = CheckSum;
		base.SyncData();
	}

	string CheckSum
	{
		get
		{
			string accum =
				Name +
					SmiteCount.ToString() +
					LowCurrencyCount.ToString() +
					HighCurrencyCount.ToString() +
					SpecialsMask.ToString() +
					data.QuestionQueue;
			
			// Uses the same keyed HMAC-SHA1 and Base64 scheme as level records, over the name,
			// counts, owned mask and stored queue; EquippedMask and HasSeenTutorial are not part
			// of it.
			using (var sha1 = new HMACSHA1(Encoding.UTF8.GetBytes(CHECKSUM_KEY)))
			{
				byte[] sha1Hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(accum));
				return Convert.ToBase64String(sha1Hash);
			}
		}
	}

	void CreateData(string name)
	{
		// A null queue makes CreateQuestionQueue generate a fresh shuffled order.
		CreateData(new UProfile
		{
			Name = name,
			QuestionQueue = null,
			SmiteCount = 0,
			LowCurrencyCount = 0,
			HighCurrencyCount = 0,
			SpecialsMask = 0,
			HasSeenTutorial = 0,

			Checksum = null
		});
	}

	bool CheckData()
	{
		// On load, the queue is hashed as it is stored in the row, which matches what SyncData
		// wrote.
		return data.Checksum == CheckSum;
	}

	#endregion					// DB Operations
}
