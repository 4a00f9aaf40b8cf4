/*
 * Checks the save rules against the game's SQLite store. Most tests start a fresh profile in its
 * own temporary folder through Play.Begin, then drive UserProfile and LevelInfo directly and read
 * GameData.DB to see what was written. Two tests also run the console program as a child process
 * through Play.Run, so a later run on the same folder sees the rows an earlier run left behind.
 * Play swaps global state such as UserProfile.Current and the data path, so these tests rely on
 * the assembly-wide switch that turns off parallel runs.
 */
using System;
using System.IO;
using System.Linq;
using SQLite;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 1 and 13, and the rules of the save: checksums, ratings, items, questions, specials.</summary>
public class ProfileTests
{
	[Fact]
	public void TheFirstStartCreatesTheDefaultProfileALaterStartReadsItBackAndAnEditedRowIsWiped()
	{
		// Each Play.Run is a separate process on this folder, so the 50,000 HN$ from the store's
		// add button must reach the database file for the second run to show it.
		string save = Play.NewFolder();
		Play.Run(save, "click StoreButton\nclick AddHNButton\nquit\n");
		Assert.Contains("HNCount: " + 50000.ToString("N0") + " HN$", Play.Run(save, "show\nquit\n")[0]);

		int edited;
		// The file is opened directly, outside the program, to check the default profile with its
		// 40 level rows and then change a column behind the program's back.
		using (var db = new SQLiteConnection(Path.Combine(save, "GameData.db")))
		{
			var row = db.Table<UProfile>().Single();
			Assert.Equal("Default", row.Name);
			Assert.Equal(40, db.Query<LInfo>("SELECT * FROM LInfo WHERE PlayerId = ?", row.Id).Count);
			// HighCurrencyCount is changed without its checksum. The next start is expected to
			// show 0 HN$, replace the profile with a new Id and delete the old Id's LInfo rows.
			db.Execute("UPDATE UProfile SET HighCurrencyCount = ? WHERE Id = ?", 999999, row.Id);
			edited = row.Id;
		}

		Assert.Contains("HNCount: 0 HN$", Play.Run(save, "show\nquit\n")[0]);
		using (var db = new SQLiteConnection(Path.Combine(save, "GameData.db")))
		{
			Assert.NotEqual(edited, db.Table<UProfile>().Single().Id);
			Assert.Empty(db.Query<LInfo>("SELECT * FROM LInfo WHERE PlayerId = ?", edited));
		}
	}

	[Fact]
	public void SignInAtStartAndTheSavedScoreReachTheSignInStandIn()
	{
		// Index 1 of Play.Run's result is standard error, where a start on a fresh folder is
		// expected to report the failed sign-in.
		Assert.Contains("Failed to log in", Play.Run(Play.NewFolder(), "quit\n")[1]);

		var profile = Play.Begin();
		Play.Enter(1);
		Play.CompleteLevel();
		Play.Click("ContinueButton");
		Play.Answer(true);
		// Finishing level 1 and answering right banks the score; the last pair reported through
		// Social.Active carries that score as its key and "Eden" as its value.
		var report = Social.Active.reportedScores.Last();
		Assert.Equal(profile.GetLevelInfo(1).Scores.Single().Value, report.Key);
		Assert.Equal("Eden", report.Value);
	}

	[Fact]
	public void ALevelRowFailingItsChecksumIsWipedWithItsScores()
	{
		var profile = Play.Begin();
		var level = profile.GetLevelInfo(1);
		level.CurrentScore = 500;
		level.SaveCurrentScore();
		int id = level.Scores.Single().LInfoId;
		Assert.True(new LevelInfo(GameData.DB.Find<LInfo>(id), profile).IsValid);

		// Editing SoulsSaved in place leaves the row's stored checksum stale. Building a LevelInfo
		// from it then reports it invalid and, as the next asserts expect, deletes the row and its
		// LScore rows.
		GameData.DB.Execute("UPDATE LInfo SET SoulsSaved = ? WHERE Id = ?", 6, id);
		Assert.False(new LevelInfo(GameData.DB.Find<LInfo>(id), profile).IsValid);
		Assert.Null(GameData.DB.Find<LInfo>(id));
		Assert.Empty(GameData.DB.Query<LScore>("SELECT * FROM LScore WHERE LInfoId = ?", id));
	}

	[Fact]
	public void RatingsOnlyRiseAndACompletedLevelUnlocksTheNext()
	{
		var profile = Play.Begin();
		var level = profile.GetLevelInfo(1);
		// A new profile has level 2 locked, and GetCompletionStatus maps one saved soul to plain
		// Complete.
		Assert.Equal(LevelStatusRating.Inaccessible, profile.GetLevelInfo(2).StatusRating);
		Assert.Equal(LevelStatusRating.Complete, level.GetCompletionStatus(1));

		// Ratings only move up. 2 souls gives SilverComplete and unlocks level 2. A later 1 or an
		// explicit Complete is ignored, and setting 7 leaves the count at 2. Then 6 lifts level 1
		// to Gold, while level 3 stays locked because level 2 was never completed.
		level.SoulsSaved = 2;
		Assert.Equal(LevelStatusRating.SilverComplete, level.StatusRating);
		Assert.Equal(LevelStatusRating.NotComplete, profile.GetLevelInfo(2).StatusRating);
		level.SoulsSaved = 1;
		level.StatusRating = LevelStatusRating.Complete;
		Assert.Equal(2, level.SoulsSaved);
		Assert.Equal(LevelStatusRating.SilverComplete, level.StatusRating);
		level.SoulsSaved = 7;
		Assert.Equal(2, level.SoulsSaved);
		level.SoulsSaved = 6;
		Assert.Equal(LevelStatusRating.GoldComplete, level.StatusRating);
		Assert.Equal(LevelStatusRating.Inaccessible, profile.GetLevelInfo(3).StatusRating);

		// Level 40 is the last: 8 souls there rates GoldComplete, and asking for level 41 returns
		// null.
		profile.GetLevelInfo(40).SoulsSaved = 8;
		Assert.Equal(LevelStatusRating.GoldComplete, profile.GetLevelInfo(40).StatusRating);
		Assert.Null(profile.GetLevelInfo(41));
	}

	[Fact]
	public void ItemsPickedUpAreKeptOnlyOnceTheScoreIsBanked()
	{
		var profile = Play.Begin();
		var level = profile.GetLevelInfo(1);
		// Collected items are held apart until the score is saved, so HasItem and ItemsCollected
		// do not change before SaveCurrentScore.
		level.CollectItem(1);
		level.CollectItem(2);
		Assert.False(level.HasItem(1));
		Assert.Equal(0, level.ItemsCollected);

		level.CurrentScore = 100;
		// After the save only item 1 is kept and the stored ItemMask is 2; item 2 is not banked
		// even though it was collected.
		level.SaveCurrentScore();
		Assert.True(level.HasItem(1));
		Assert.False(level.HasItem(2));
		Assert.Equal(1, level.ItemsCollected);
		Assert.Equal(2, GameData.DB.Find<LInfo>(level.Scores.Single().LInfoId).ItemMask);
	}

	[Fact]
	public void ItemsAreNumberedByWhereTheyLieWhateverOrderTheSceneMakesThemIn()
	{
		// Registers scene 9 built from scratch with a counter and one item per given position,
		// starts it with level 1 as current, and returns each position's CollectableItemIndex in
		// the order the positions were passed.
		Func<Vector3[], int?[]> numbers = positions =>
		{
			Engine.RegisterScene(9, () =>
			{
				new GameObject("ItemCount", typeof(Text), typeof(CollectablesCounter));
				foreach (var position in positions)
				{
					var item = new GameObject("Item", typeof(SpriteRenderer), typeof(Animator));
					item.transform.position = position;
					item.AddComponent<ItemCollectable>();
				}
			});
			Play.Begin(9, p => p.SetCurrentLevel(1));
			var items = UnityEngine.Object.FindObjectsOfType<ItemCollectable>();
			return positions.Select(p => items.Single(i => i.transform.position.Equals(p)).CollectableItemIndex).ToArray();
		};
		// With the list as given, B (z 5) is made second and A (x 0.5) first; reversed, the order
		// flips. Both runs give B index 0 and A index 1, so indexes follow position, not creation
		// order.
		var apart = new[] { new Vector3(0.5f, 0, 0), new Vector3(0, 0, 5) };
		Assert.Equal(new int?[] { 1, 0 }, numbers(apart));
		Assert.Equal(new int?[] { 0, 1 }, numbers(apart.Reverse().ToArray()));
	}

	[Fact]
	public void TheQuestionQueueAsksEachQuestionOnceThenRefillsAndIsSaved()
	{
		var profile = Play.Begin();
		// Drawing QuizQuestion.Count questions gives no repeats and empties the stored queue. One
		// more draw refills the queue and takes one out, leaving Count - 1 comma-separated
		// entries.
		int count = QuizQuestion.Count;
		var asked = Enumerable.Range(0, count).Select(i => profile.GetNextQuestion()).ToList();
		Assert.Equal(count, asked.Distinct().Count());
		Assert.Equal(string.Empty, GameData.DB.Find<UProfile>(profile.Id).QuestionQueue);

		Assert.NotNull(profile.GetNextQuestion());
		Assert.Equal(count - 1, GameData.DB.Find<UProfile>(profile.Id).QuestionQueue.Split(',').Length);
	}

	[Fact]
	public void ASpecialIsBoughtOnceAndOnlyWithEnoughOfThatCurrency()
	{
		var profile = Play.Begin();
		var special = Specials.Definitions[9];
		// HN$ is one short of the HN cost, and LN$ is set to that same HN cost. Passing false is
		// refused and spends nothing; passing true buys with LN$, and a second purchase changes
		// nothing.
		profile.HighCurrencyCount = special.HighCurrencyCost - 1;
		profile.LowCurrencyCount = special.HighCurrencyCost;
		profile.PurchaseSpecial(9, false);
		Assert.False(profile.HasSpecial(9));
		Assert.Equal(special.HighCurrencyCost - 1, profile.HighCurrencyCount);

		profile.PurchaseSpecial(9, true);
		Assert.True(profile.HasSpecial(9));
		Assert.Equal(special.HighCurrencyCost - special.LowCurrencyCost, profile.LowCurrencyCount);
		profile.PurchaseSpecial(9, true);
		Assert.Equal(special.HighCurrencyCost - special.LowCurrencyCost, profile.LowCurrencyCount);

		// Equipping 9 after 8 leaves only 9 equipped, so the stored EquippedMask is 1 << 9, which
		// is 512.
		profile.SetSpecialEquipped(8, true);
		profile.SetSpecialEquipped(9, true);
		Assert.False(profile.GetSpecialEquipped(8));
		Assert.True(profile.GetSpecialEquipped(9));
		Assert.Equal(1 << 9, GameData.DB.Find<UProfile>(profile.Id).EquippedMask);
	}
}
