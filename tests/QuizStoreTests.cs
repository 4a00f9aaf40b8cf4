/*
 * Plays the quiz, store and title scenes through Play, pressing buttons by name and then checking
 * labels, Button.interactable, animator flags and the profile's currencies. Timing checks rest on
 * Play.Wait advancing the engine frame by frame, so each wait here sits just before or just after
 * a delay or fade that the scene is expected to run. Several tests call Play.Begin more than once.
 * Each call clears the current profile and makes a new save folder, so profile data from an
 * earlier part does not carry over, though PlayerPrefs are not reset.
 */
using System.Linq;
using System.Threading.Tasks;
using Example;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 7 to 10 and 14: the quiz, the store, currency packs, sound and the title helpers.</summary>
public class QuizStoreTests
{
	[Fact]
	public void TheQuizAsksTheNextQuestionAndBanksTheLevelTotalTimesTheMultiplierWhenRight()
	{
		var profile = Play.Begin();
		Play.Enter(1);
		Play.CompleteLevel();
		// The total is read from the completed level before Continue is pressed; a right answer
		// should bank three times it, matching the x3 shown.
		int total = GameLevel.LastLevelCompleted.TotalScore;
		Play.Click("ContinueButton");

		var question = QuizQuestion.Get(profile.LastQuestion);
		Assert.Equal(question.Text, Play.Text("QuestionText"));
		Assert.Equal(question.BibleRef, Play.Text("BibleReference"));
		// Labels Answer1Text to Answer3Text show the question's answers in order, and exactly one
		// answer is marked correct.
		Assert.Equal(question.Answers.Select(a => a.Text), Enumerable.Range(1, 3).Select(i => Play.Text("Answer" + i + "Text")));
		Assert.Single(question.Answers, a => a.IsCorrect);
		Assert.Equal(total.ToString("N0"), Play.Text("HNCount"));
		Assert.Equal("x3", Play.Text("MultiplierText"));

		// Remove-one-wrong disables a single wrong answer and then removes its own button; both
		// are checked after 0.6 s.
		Play.Click("RemoveOneWrongButton");
		Play.Wait(0.6f);
		var answers = Object.FindObjectsOfType<AnswerReference>();
		Assert.Single(answers, a => !a.GetComponent<Button>().interactable && !a.correct);
		Assert.Null(GameObject.Find("RemoveOneWrongButton"));

		Play.Answer(true);
		Assert.StartsWith("THAT IS THE CORRECT ANSWER!", Play.Text("ResultText"));
		// A right answer banks total × 3 both as HN$ and as the level's single saved score, and
		// locks every answer.
		Assert.Equal(total * 3, profile.HighCurrencyCount);
		Assert.Equal(total * 3, profile.GetLevelInfo(1).Scores.Single().Value);
		Assert.True(Play.Get<Animator>("Multiplier").GetBool("Success"));
		Assert.All(answers, a => Assert.False(a.GetComponent<Button>().interactable));
		// The counters catch up to the banked amount only after a delay, so they are read 2.6 s
		// later.
		Play.Wait(2.6f);
		Assert.Equal((total * 3).ToString("N0"), Play.Text("HNCount"));
		Assert.Equal((total * 3).ToString("N0"), Play.Text("LevelScoreCount"));

		// Next goes straight to the level scene with level 2 as the current level.
		Play.Click("NextButton");
		Assert.Equal(Scenes.Level, Application.loadedLevel);
		Assert.Equal(2, UserProfile.Current.CurrentLevel.LevelId);
	}

	[Fact]
	public void QuizHelpersLeaveTheRightAnswerAndAWrongAnswerBanksTheTotalOnce()
	{
		// Gives 20000 HN$ to buy and equip specials 13 and 15 before the quiz loads; with both
		// equipped the multiplier shows x12.
		Play.Begin(Scenes.Quiz, p =>
		{
			p.HighCurrencyCount = 20000;
			foreach (int special in new[] { 13, 15 })
			{
				p.PurchaseSpecial(special, false);
				p.SetSpecialEquipped(special, true);
			}
		});
		Assert.Equal("x12", Play.Text("MultiplierText"));
		var answers = Object.FindObjectsOfType<AnswerReference>();
		// Fifty-fifty leaves exactly the right answer enabled, since each button's interactable
		// must equal its correct flag.
		Play.Click("FiftyFiftyButton");
		Assert.All(answers, a => Assert.Equal(a.correct, a.GetComponent<Button>().interactable));

		// A fresh quiz without specials checks that reveal gives the same result.
		Play.Begin(Scenes.Quiz);
		answers = Object.FindObjectsOfType<AnswerReference>();
		Play.Click("RevealAnswerButton");
		Assert.All(answers, a => Assert.Equal(a.correct, a.GetComponent<Button>().interactable));

		var profile = Play.Begin();
		Play.Enter(1);
		Play.CompleteLevel();
		int total = GameLevel.LastLevelCompleted.TotalScore;
		Play.Click("ContinueButton");
		// A wrong answer banks the level total once, with no multiplier, and resets the level's
		// multiplier to 1.
		Play.Answer(false);
		Assert.StartsWith("THAT IS THE WRONG ANSWER.", Play.Text("ResultText"));
		Assert.Equal(total, profile.HighCurrencyCount);
		Assert.Equal(1, GameLevel.LastLevelCompleted.Multiplier);
	}

	[Fact]
	public async Task AHelperPressedAfterAnotherOnOneQuestionDisablesOnlyTheWrongAnswersLeft()
	{
		Play.Begin(Scenes.Quiz);
		var answers = Object.FindObjectsOfType<AnswerReference>();
		Play.Click("RemoveOneWrongButton");
		Play.Wait(0.6f);
		// The second helper is pressed on another thread with a 10 s limit, so a press that does
		// not return fails the test instead of stalling the run.
		var press = Task.Run(() => Play.Click("FiftyFiftyButton"));
		Assert.Same(press, await Task.WhenAny(press, Task.Delay(10000)));
		Assert.All(answers, a => Assert.Equal(a.correct, a.GetComponent<Button>().interactable));
	}

	[Fact]
	public void TheStoreSellsEachSpecialOnceForEnoughCurrencyAndEquipsItForTheNextLevel()
	{
		// Store labels come from Specials.Definitions. Program.Click is used directly for HNButton
		// because with no currency the press returns false, which Play.Click would treat as a
		// failure.
		var profile = Play.Begin(Scenes.Store);
		var special = Specials.Definitions[4];
		Assert.Equal(special.Name, Play.Text("PowerUp4Name"));
		Play.Click("PowerUp4");
		Assert.Equal(special.Name, Play.Text("ItemNameDisplay"));
		Assert.Equal(special.Description, Play.Text("ItemDescriptionDisplay"));
		Assert.Equal(special.HighCurrencyCost + System.Environment.NewLine + "HN$", Play.Text("HNButtonText"));
		Assert.Equal(special.LowCurrencyCost + System.Environment.NewLine + "LN$", Play.Text("LNButtonText"));
		Assert.False(Program.Click("HNButton", System.IO.TextWriter.Null));

		// The add buttons give 50,000 HN$ and 50 LN$, and the store counters show the new amounts
		// only after the 2.1 s wait.
		Play.Click("AddHNButton");
		Play.Click("AddLNButton");
		Play.Wait(2.1f);
		Assert.Equal(50000.ToString("N0"), Play.Text("StoreHNCount"));
		Assert.Equal("50", Play.Text("StoreLNCount"));
		Play.Click("PowerUp4");
		// Buying special 4 with HN$ leaves LN$ alone; once it is owned, both buy buttons refuse.
		Play.Click("HNButton");
		Assert.True(profile.HasSpecial(4));
		Assert.Equal(50000 - special.HighCurrencyCost, profile.HighCurrencyCount);
		Assert.Equal(50, profile.LowCurrencyCount);
		Assert.False(Program.Click("HNButton", System.IO.TextWriter.Null));
		Assert.False(Program.Click("LNButton", System.IO.TextWriter.Null));

		// The toggle goes on, off and on again, so special 4 is equipped when the level starts.
		Play.Click("EquipToggle");
		Assert.True(profile.GetSpecialEquipped(4));
		Assert.True(Play.Get<Toggle>("PowerUp4Equip").isOn);
		Play.Click("EquipToggle");
		Assert.False(profile.GetSpecialEquipped(4));
		Play.Click("EquipToggle");

		// Special 0 is bought with LN$, leaving the HN$ balance from the earlier purchase.
		Play.Click("PowerUp0");
		Play.Click("LNButton");
		Assert.True(profile.HasSpecial(0));
		Assert.Equal(50 - Specials.Definitions[0].LowCurrencyCost, profile.LowCurrencyCount);
		Assert.Equal(50000 - special.HighCurrencyCost, profile.HighCurrencyCount);

		// With special 4 equipped, level 1 is expected to show DevilPauseButton and no JumpButton.
		Play.Click("BackButton");
		Play.Enter(1);
		Assert.NotNull(GameObject.Find("DevilPauseButton"));
		Assert.Null(GameObject.Find("JumpButton"));
	}

	[Fact]
	public void CurrencyPacksShowPricesAndAddCurrencyOnlyWhenPaid()
	{
		var profile = Play.Begin(Scenes.Store);
		// Only pack 3 gets a price, so pack 0's label stays empty.
		BillingHelper.Instance.SetPrice(3, "$4.99");
		Play.Click("IAPButton");
		Assert.True(Play.Get<Animator>("IAPPanel").GetBool("Open"));
		Assert.Equal("$4.99", Play.Text("IAPPrice3"));
		Assert.Equal("", Play.Text("IAPPrice0"));

		// A press with no payment queued adds nothing. PayNextPurchase lets the next press go
		// through, adding IAPValues[3].
		Play.Click("IAPBuy3");
		Assert.Equal(0, profile.HighCurrencyCount);
		BillingHelper.Instance.PayNextPurchase();
		Play.Click("IAPBuy3");
		Assert.Equal(IAPUtility.IAPValues[3], profile.HighCurrencyCount);

		// Pack2Button follows the same rule through its own PayNextPress and adds 50,000; no
		// Preloader is left showing after either press.
		Play.Click("Pack2Button");
		Assert.Equal(IAPUtility.IAPValues[3], profile.HighCurrencyCount);
		Assert.Null(GameObject.Find("Preloader"));
		Play.Get<IAPButton>("Pack2Button").PayNextPress();
		Play.Click("Pack2Button");
		Assert.Equal(IAPUtility.IAPValues[3] + 50000, profile.HighCurrencyCount);
		Assert.Null(GameObject.Find("Preloader"));
		Play.Wait(2.1f);
		Assert.Equal(profile.HighCurrencyCount.ToString("N0"), Play.Text("StoreHNCount"));
	}

	[Fact]
	public void SoundTogglesStoreTheirPreferenceAndMusicAndEffectsFollowIt()
	{
		// Both preferences default to 1. A store round trip reloads the map, so Music is fetched
		// again and its volume is expected between 0.4 and 0.6 one second later.
		Play.Begin();
		var music = Play.Get<AudioSource>("Music");
		Assert.Equal(1, PlayerPrefs.GetInt("MUSIC_ON"));
		Assert.Equal(1, PlayerPrefs.GetInt("SFX_ON"));
		Play.Click("StoreButton");
		Play.Click("BackButton");
		music = Play.Get<AudioSource>("Music");
		Assert.True(music.isPlaying);
		Play.Wait(1);
		Assert.InRange(music.volume, 0.4f, 0.6f);

		Play.Click("MusicToggle");
		Assert.Equal(0, PlayerPrefs.GetInt("MUSIC_ON"));
		Assert.False(music.isPlaying);
		Play.Click("MusicToggle");
		Assert.Equal(1, PlayerPrefs.GetInt("MUSIC_ON"));
		Assert.True(music.isPlaying);

		// After a reload each toggle shows isOn while its stored preference is 0, and the music
		// stays off.
		Play.Click("SfxToggle");
		Play.Click("MusicToggle");
		Play.Click("StoreButton");
		Play.Click("BackButton");
		Assert.True(Play.Get<Toggle>("SfxToggle").isOn);
		Assert.True(Play.Get<Toggle>("MusicToggle").isOn);
		Assert.Equal(0, PlayerPrefs.GetInt("SFX_ON"));
		Assert.Equal(0, PlayerPrefs.GetInt("MUSIC_ON"));
		Assert.False(Play.Get<AudioSource>("Music").isPlaying);

		// Level 1 plays its own ambience clip. The end-panel effect stays silent while SFX is off
		// and plays once the in-level settings toggle turns it back on.
		Play.Enter(1);
		Assert.Equal("Test ambience", Play.Get<AudioSource>("Ambience").clip.name);
		var effect = Play.Get<AudioSource>("GameEndPanel");
		Play.Get<PlaySFX>("GameEndPanel").Play();
		Assert.False(effect.isPlaying);
		Play.Click("SettingsButton");
		Play.Click("SfxToggle");
		Play.Get<PlaySFX>("GameEndPanel").Play();
		Assert.True(effect.isPlaying);

		// Selecting level 21 and reloading the level scene swaps the ambience clip.
		LoadLevel.SetSelectedLevel(UserProfile.Current.GetLevelInfo(21));
		Engine.LoadScene(Scenes.Level);
		Assert.Equal("Meadow ambience", Play.Get<AudioSource>("Ambience").clip.name);
	}

	[Fact]
	public void AVerseShowsThenGoesAndTheQuizHelpersFadeHideAndEnableAfterAnAnswer()
	{
		Play.Begin();
		// The title verse is one line of the verses asset; it is still there at 9.5 s and gone by
		// 10.1 s.
		Assert.Contains(Play.Text("BibleVerse"), Resources.Load<TextAsset>("verses").text.Split('\n'));
		Play.Wait(9.5f);
		Assert.NotNull(GameObject.Find("BibleVerse"));
		Play.Wait(0.6f);
		Assert.Null(GameObject.Find("BibleVerse"));

		Play.Begin(Scenes.Quiz);
		// The result panel starts hidden with the map button disabled. After a right answer the
		// helper buttons go at once, and the panel fades in: between 0.3 and 0.7 alpha at 0.5 s,
		// fully shown with the map button enabled by 1.1 s.
		Assert.Equal(0, Play.Get<CanvasGroup>("ResultPanel").alpha);
		Assert.False(Play.Get<Button>("MapButton").interactable);
		// The component is taken before answering because GameObject.Find no longer returns the
		// button once it is hidden.
		var fiftyFifty = Play.Get<DelayedSetActive>("FiftyFiftyButton");
		Play.Answer(true);
		Assert.Null(GameObject.Find("FiftyFiftyButton"));
		Assert.Null(GameObject.Find("RevealAnswerButton"));
		Play.Wait(0.5f);
		Assert.InRange(Play.Get<CanvasGroup>("ResultPanel").alpha, 0.3f, 0.7f);
		Assert.False(Play.Get<Button>("MapButton").interactable);
		Play.Wait(0.6f);
		Assert.Equal(1, Play.Get<CanvasGroup>("ResultPanel").alpha);
		Assert.True(Play.Get<Button>("MapButton").interactable);
		// ActivateOnDelay(0.5f) brings the hidden button back after 0.5 s: it is still absent at
		// 0.4 s and present at 0.6 s.
		fiftyFifty.ActivateOnDelay(0.5f);
		Play.Wait(0.4f);
		Assert.Null(GameObject.Find("FiftyFiftyButton"));
		Play.Wait(0.2f);
		Assert.NotNull(GameObject.Find("FiftyFiftyButton"));
		Play.Click("MapButton");
		Assert.Equal(Scenes.Map, Application.loadedLevel);
	}
}
