/*
 * End-to-end xUnit tests that run the game on the stub engine through the Play and Program
 * helpers. Each test starts a fresh profile with Play.Begin, optionally edits it in a hook, enters
 * the map or a level, then presses controls, drags and waits simulated time. It then checks scene
 * objects, UI text, the saved profile and state kept by the stubs. In that state an Animator bool
 * stands for an open panel, Application.loadedLevel for a scene change and NavMeshSurface.built
 * for the bake. The last test calls TileValueMapper directly, without a scene.
 */
using System;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 2 to 6, 11 and 12: the map, the terrain, playing a level and what it saves.</summary>
public class LevelTests
{
	[Fact]
	public void FinishingALevelRecordsItsSoulsRatingScoreAndItemsAndUnlocksTheNext()
	{
		var profile = Play.Begin();
		Play.Enter(1);
		Play.PickUpNearestItem();
		Assert.Equal("1/2", Play.Text("ItemCount"));
		Play.CompleteLevel();
		// Picked-up items are the ItemCollectable components left disabled. They are counted while
		// still in the level scene, for the ItemsCollected check after Continue.
		int picked = UnityEngine.Object.FindObjectsOfType<ItemCollectable>().Count(i => !i.enabled);

		var level = profile.GetLevelInfo(1);
		int saved = Play.Level.CountForState(SoulState.Saved);
		Assert.Equal(saved, level.SoulsSaved);
		// More than 5 saved gives gold, 2 to 5 silver, and 0 or 1 plain Complete; for example, 3
		// saved expects SilverComplete.
		Assert.Equal(saved > 5 ? LevelStatusRating.GoldComplete : saved > 1 ? LevelStatusRating.SilverComplete : LevelStatusRating.Complete, level.StatusRating);
		// NotComplete here means level 2 is now open; after the failed run in the timeout test it
		// stays Inaccessible.
		Assert.Equal(LevelStatusRating.NotComplete, profile.GetLevelInfo(2).StatusRating);
		// Items are not stored at completion; they reach the profile only after ContinueButton and
		// the answer below.
		Assert.Equal(0, level.ItemsCollected);

		Play.Click("ContinueButton");
		Play.Answer(false);
		// Single throws unless exactly one score was stored, and that score must be the finished
		// level's TotalScore.
		Assert.Equal(GameLevel.LastLevelCompleted.TotalScore, level.Scores.Single().Value);
		Assert.Equal(picked, level.ItemsCollected);
		// The stored LInfo row, looked up by the score's LInfoId, must carry a non-zero ItemMask,
		// so the item picked up at the start was recorded.
		Assert.NotEqual(0, GameData.DB.Find<LInfo>(level.Scores[0].LInfoId).ItemMask);
	}

	[Fact]
	public void TheMapShowsEachLevelsStatusFillsTheEntryPanelAndEntersTheLevelsMap()
	{
		Play.Begin(Scenes.Map, p =>
		{
			p.HighCurrencyCount = 1234;
			p.GetLevelInfo(20).StatusRating = LevelStatusRating.SilverComplete;
		});
		// The expected text uses the same N0 format and current culture as the game, for example
		// "1,234 HN$" in en-US.
		Assert.Equal(1234.ToString("N0") + " HN$", Play.Text("HNCount"));
		Assert.Equal("0 LN$", Play.Text("LNCount"));
		// Level 20's silver rating opens level 21, while 22 stays shut behind the untouched 21.
		Assert.True(Play.Get<Button>("Level21Button").interactable);
		Assert.False(Play.Get<Button>("Level22Button").interactable);
		var swapper = Play.Get<SpriteSwapper>("Level20Button");
		// The button shows the SpriteSwapper sprite indexed by the rating's enum value.
		Assert.Same(swapper.sprites[(int)LevelStatusRating.SilverComplete], Play.Get<Image>("Level20Button").sprite);
		// Program.Click answers false for a control that can't be pressed; TextWriter.Null
		// discards its message.
		Assert.False(Program.Click("Level22Button", System.IO.TextWriter.Null));
		var output = new System.IO.StringWriter();
		// Before a level is picked, the entry panel's EnterButton can't be pressed, and
		// Program.Click writes exactly that reason.
		Assert.False(Program.Click("EnterButton", output));
		Assert.Equal("EnterButton can't be pressed", output.ToString().Trim());
		Program.Show(output);
		Assert.DoesNotContain("LevelNameText", output.ToString());

		Play.Click("Level21Button");
		Assert.True(Play.Get<Animator>("LevelEntryPanel").GetBool("Open"));
		Assert.Equal("BABYLON", Play.Text("LevelNameText"));
		// Level 21 has 8 souls and 3 items, none yet gained; the same 8 souls are counted once the
		// level loads.
		Assert.Equal("0/8", Play.Text("LevelSoulsText"));
		Assert.Equal("0/3", Play.Text("LevelItemsText"));

		Play.Click("Star3");
		Assert.Equal(new[] { true, true, true, false, false }, Enumerable.Range(1, 5).Select(i => Play.Get<Button>("Star" + i).interactable));

		var scroll = Play.Get<ScrollRect>("MapScroll");
		// The map scrolls to the last completed level's button, or to level 1's when none is
		// recorded. The button's anchored y divided by 1504 is the expected position, so y 752
		// gives 0.5.
		float lastPlayed = Play.Get<RectTransform>("Level" + (GameLevel.LastLevelCompleted?.LevelInfo.LevelId ?? 1) + "Button").anchoredPosition.y / 1504;
		Play.Wait(1);
		Assert.Equal(lastPlayed, scroll.verticalNormalizedPosition, 3);
		Play.Click("ScrollUpButton");
		// ScrollUpButton adds 0.1, capped at 1, so a start of 0.95 would stop at 1.
		Assert.Equal(Math.Min(1, lastPlayed + 0.1f), scroll.verticalNormalizedPosition, 3);
		Play.Click("ScrollDownButton");
		Play.Click("ScrollDownButton");
		Play.Click("ScrollDownButton");
		Assert.Equal(0, scroll.verticalNormalizedPosition);

		Play.Click("EnterButton");
		Assert.Equal(Scenes.Level, Application.loadedLevel);
		Assert.Equal(21, UserProfile.Current.CurrentLevel.LevelId);
		// Level 21 is built from the Meadow map, with the 8 souls its entry panel announced.
		Assert.Equal("Meadow", Terrain2D.LevelMap);
		Assert.Equal(8, Play.Souls.Length);
	}

	[Fact]
	public void TheMapImageBecomesTheTileGridAndTheDevilCharsItsPath()
	{
		Play.Begin();
		Play.Enter(1);
		var terrain = UnityEngine.Object.FindObjectOfType<Terrain2D>();
		var store = terrain.textureStore;
		// Tiles are found by the name TileX,Y. The at helper gives the Terrain.Tile definition
		// behind a tile.
		Func<int, int, GameObject> tile = (x, y) => GameObject.Find("Tile" + x + "," + y);
		Func<int, int, Terrain.Tile> at = (x, y) => tile(x, y).GetComponent<TerrainTile>().TileDefinition;

		// Level 1's map is 16 by 14 tiles with one TerrainTile each, so 224 in all.
		Assert.Equal(16 * 14, UnityEngine.Object.FindObjectsOfType<TerrainTile>().Length);
		Assert.Equal(Terrain.TerrainType.Path, at(5, 3).Type);
		Assert.Equal(Terrain.TerrainType.Water, at(9, 7).Type);
		Assert.Equal(Terrain.TerrainType.Sand, at(0, 11).Type);
		Assert.Equal(Terrain.TerrainType.Grass, at(5, 5).Type);
		Assert.Equal(Terrain.TerrainType.Sand, at(0, 12).Type);
		Assert.Equal(1, at(7, 11).SceneryIndex);
		Assert.Equal(0, at(7, 12).SceneryIndex);
		// The stub's NavMeshSurface only records that BuildNavMesh ran, which is all this can
		// check.
		Assert.True(terrain.navMeshSurface.built);

		// Each tile's renderer material must hold the very texture object of the matching
		// TextureStore entry, not a copy.
		Assert.Same(store.pathTextures.First(p => p.Type == TileCollection.TileType.PathStraight).MainTexture, tile(5, 3).GetComponent<Renderer>().material.mainTexture);
		Assert.Same(store.pathTextures.First(p => p.Type == TileCollection.TileType.D).MainTexture, tile(13, 3).GetComponent<Renderer>().material.mainTexture);
		Assert.Same(store.grassTextures.First(p => p.Type == TileCollection.TileType.Filled).MainTexture, tile(5, 6).GetComponent<Renderer>().material.mainTexture);
		// Tile (8,6) blocks with both a collider and a navigation obstacle. Water tile (9,7) has
		// neither collider nor check here, but sits on the Water layer.
		Assert.NotNull(tile(8, 6).GetComponent<SphereCollider>());
		Assert.NotNull(tile(8, 6).GetComponent<NavMeshObstacle>());
		Assert.Null(tile(9, 7).GetComponent<SphereCollider>());
		Assert.Equal(LayerMask.NameToLayer("Water"), tile(9, 7).layer);

		Assert.Equal(6, Play.Souls.Length);
		Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<ItemCollectable>().Length);
		// Props are clones, recognised by the default "(Clone)" suffix on their names.
		Assert.Equal(4, UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().Count(r => r.name == "Prop(Clone)"));
		Assert.Contains(Play.Souls, s => (s.transform.position - terrain.GetPosition(at(4, 2))).magnitude < 0.5f);

		var devil = GameObject.Find("Devil");
		// Two seconds let the devil char the tile under it and the neighbours at x-1 and y+1.
		Play.Wait(2);
		var under = terrain.GetTile(devil.transform.position);
		Assert.True(under.Charred);
		Assert.True(at(under.X - 1, under.Y).Charred && at(under.X, under.Y + 1).Charred);
		Assert.NotNull(store.GetCharredTextureDefinition(under));
		// The charred texture chosen for the tile must be one of the store's charred textures,
		// compared by MainTexture.
		Assert.Contains(store.charredTextures, p => p.MainTexture == store.GetCharredTextureDefinition(under).Value.Textures.MainTexture);
	}

	[Fact]
	public void PlayingALevelGathersSoulsSavesThemAtTheChurchAndEndsAtTheExitGate()
	{
		var profile = Play.Begin();
		Play.Enter(1);
		var level = Play.Level;
		var gate = UnityEngine.Object.FindObjectsOfType<ExitGate>();
		// No exit gate exists until a soul has been saved.
		Assert.Empty(gate);

		var camera = Camera.main.transform;
		Vector3 start = Play.Player, cameraStart = camera.position;
		Program.Drag(100, 0, 0.5f);
		// A horizontal drag must move the player more than 0.5 east while z drifts less than 0.1.
		Assert.True(Play.Player.x > start.x + 0.5f && Math.Abs(Play.Player.z - start.z) < 0.1f);
		var pulse = GameObject.Find("SanctificationPulse").transform;
		for (int frame = 0; frame < 30; frame++)
		{
			Play.Wait(Program.FrameTime);
			Assert.InRange(pulse.localScale.x, 1.8f, 2.2f);
		}

		// The nearest soul is chosen by squared distance, which gives the same order as distance.
		var soul = Play.Souls.OrderBy(s => (s.transform.position - Play.Player).sqrMagnitude).First();
		Assert.True(Play.WalkTo(() => soul.transform.position, () => soul.soul.CurrentState == SoulState.Collected));
		Assert.True(soul.Following);
		Assert.Contains("Following " + level.CountForState(SoulState.Collected), Play.Text("SoulCounter"));

		Assert.True(Play.WalkTo(() => ChurchSingleton.position, () => level.CountForState(SoulState.Saved) > 0, 40));
		// The camera follows the player, so its z has grown on the way to the church.
		Assert.True(camera.position.z > cameraStart.z);
		Play.Wait(1.5f);
		int saved = level.CountForState(SoulState.Saved);
		Assert.StartsWith("Saved " + saved + "/6", Play.Text("SoulCounter"));
		// Each saved soul is worth 100, so 3 saved gives a score of 300 and a counter starting
		// "Saved 3/6".
		Assert.Equal(saved * 100, level.currentScore);
		Assert.NotEqual("0 HN$", Play.Text("HNCount"));
		Assert.NotNull(GameObject.Find("ExitGate"));
		// The timer counts down from 60, as the replay check in the timeout test shows.
		Assert.True(float.Parse(Play.Text("Timer")) < 60);

		// Reaching the gate ends the level, which shows as the GameLevel component being disabled.
		Assert.True(Play.WalkTo(() => GameObject.Find("ExitGate").transform.position, () => !level.enabled));
		Play.Wait(0.1f);
		var done = GameLevel.LastLevelCompleted;
		Assert.True(Play.Get<Animator>("ResultsPanel").GetBool("Open"));
		Assert.Equal("LEVEL COMPLETE!", Play.Text("CompleteStatsTitle"));
		// The bonus is 56 per remaining second, rounded: 12.3 s gives 688.8, so 689.
		Assert.Equal(Mathf.RoundToInt(done.TimeRemaining * 56), done.TimeBonus);
		// For example, 3 souls and a bonus of 689 give 300 + 689 = 989.
		Assert.Equal(done.SoulsSaved * 100 + done.TimeBonus, done.TotalScore);
		string nl = Environment.NewLine;
		// With those numbers, the three lines read "3 x 100 = 300 HN$", "12.3 x 56 = 689 HN$" and
		// "989 HN$", with N0 grouping.
		Assert.Equal(done.SoulsSaved + " x 100 = " + done.BaseScore.ToString("N0") + " HN$" + nl + done.TimeRemaining.ToString("0.0") + " x 56 = " + done.TimeBonus.ToString("N0") + " HN$" + nl + done.TotalScore.ToString("N0") + " HN$", Play.Text("CompleteStatsCalcs"));
		Assert.Same(Play.Get<SpriteSwapper>("CompleteRatingImage").sprites[(int)done.CompletionRating], Play.Get<Image>("CompleteRatingImage").sprite);
		// After a win the results offer no replay, lock the settings and pause play until Continue
		// loads the quiz.
		Assert.Null(GameObject.Find("ReplayButton"));
		Assert.False(Play.Get<Button>("SettingsButton").interactable);
		Assert.True(PauseBehaviour.GamePaused);

		Play.Click("ContinueButton");
		Assert.Equal(Scenes.Quiz, Application.loadedLevel);
		Assert.False(PauseBehaviour.GamePaused);
	}

	[Fact]
	public void TheDevilHeadsHomeAfterTheSoulItHuntsIsSavedThenHuntsAgain()
	{
		Play.Begin();
		Play.Enter(1);
		var devil = GameObject.Find("Devil").GetComponent<SoulTracker>();
		Play.Wait(2);
		// After two seconds the devil is away hunting; its distance from home is kept for
		// comparison.
		float away = (devil.transform.position - devil.HomePosition).magnitude;
		// The hunted soul is marked saved directly, without the church. The devil must drop it and
		// head home within half a second, then pick a new target half a second later.
		devil.trackedSoul.soul.CurrentState = SoulState.Saved;
		Play.Wait(0.5f);
		Assert.Null(devil.trackedSoul);
		Assert.True((devil.transform.position - devil.HomePosition).magnitude < away);
		Play.Wait(0.5f);
		Assert.NotNull(devil.trackedSoul);
	}

	[Fact]
	public void EquippedSpecialsTakeEffectAndEachButtonWorksOnce()
	{
		Play.Begin();
		Play.Enter(1);
		// This is the baseline without specials: the DragEastFrom result from tile (0,3), compared
		// at the end.
		float barefoot = Play.DragEastFrom(0, 3, 0.9f);

		int[] equipped = { 0, 1, 2, 3, 4, 7, 9, 16, 17, 18 };
		// The second Begin starts over with 100000 currency, buying and equipping each listed
		// special before the map loads.
		Play.Begin(Scenes.Map, p =>
		{
			p.HighCurrencyCount = 100000;
			foreach (int special in equipped)
			{
				p.PurchaseSpecial(special, false);
				p.SetSpecialEquipped(special, true);
			}
		});
		Play.Enter(1);
		var radius = UnityEngine.Object.FindObjectOfType<SanctificationRadius>();
		var devil = GameObject.Find("Devil");
		// Equipped specials widen the sanctification radius to 12–12.5, set the devil collector's
		// delay to 10 and add 6 arrows.
		Assert.InRange(radius.Radius, 12, 12.5f);
		Assert.Equal(10, devil.GetComponentInChildren<SoulCollector>().collectionDelay);
		Assert.Equal(6, UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().Count(r => r.name == "Arrow(Clone)"));

		float time = Play.Level.timeRemaining;
		Play.Click("ClockBoostButton");
		// One frame passes during the click, so a clock at 50 becomes 70 minus FrameTime.
		Assert.Equal(time + 20 - Program.FrameTime, Play.Level.timeRemaining, 3);
		// Each special button vanishes after one use; the remaining ones are checked together at
		// the end.
		Assert.Null(GameObject.Find("ClockBoostButton"));

		Play.Click("DevilPauseButton");
		Play.Wait(1);
		Vector3 held = devil.transform.position;
		Play.Wait(3.4f);
		// The devil stays still from 1 s to 4.4 s after DevilPauseButton and has moved again by
		// 5.9 s, so the hold ends between 4.4 and 5.9 s.
		Assert.True((devil.transform.position - held).magnitude < 0.01f);
		Play.Wait(1.5f);
		Assert.True((devil.transform.position - held).magnitude > 0.1f);

		float added = radius.addRadius;
		Play.Click("SoulMagnetButton");
		// SoulMagnetButton raises addRadius by about 5 (4.9 to 5 is accepted).
		Assert.InRange(radius.addRadius - added, 4.9f, 5);

		var soul = Play.Souls.OrderBy(s => (s.transform.position - Play.Player).sqrMagnitude).First();
		Assert.True(Play.WalkTo(() => soul.transform.position, () => soul.soul.CurrentState == SoulState.Collected));
		Play.Click("InvisibilityButton");
		var tracked = devil.GetComponent<SoulTracker>().trackedSoul;
		// Once invisible, the devil hunts nothing or only a neutral soul, never the collected one.
		Assert.True(tracked == null || tracked.soul.CurrentState == SoulState.Neutral);
		Play.Click("SoulTransferButton");
		// SoulTransferButton puts the collected soul within about a unit of the church, and it
		// counts as saved 0.2 s later.
		Assert.True((soul.transform.position - ChurchSingleton.position).magnitude <= 1.01f);
		Play.Wait(0.2f);
		Assert.Equal(SoulState.Saved, soul.soul.CurrentState);

		Play.Click("JumpButton");
		// JumpButton puts the player within half a unit of the devil's home.
		Assert.True((devil.GetComponent<SoulTracker>().HomePosition - Play.Player).magnitude < 0.5f);
		foreach (var name in new[] { "JumpButton", "SoulMagnetButton", "DevilPauseButton", "SoulTransferButton", "InvisibilityButton" })
			Assert.Null(GameObject.Find(name));
		// This repeats the baseline drag with the specials equipped and requires a result at least
		// 5% greater.
		Assert.True(Play.DragEastFrom(0, 3, 0.9f) > barefoot * 1.05f, "the rugged sandals did not speed the player up");
	}

	[Fact]
	public void TheTutorialShowsOnFirstEntryAndFromTheSettingsAndBothPauseTheGameplayUntilASceneLoad()
	{
		Play.Begin();
		// With false, the first entry shows the tutorial; the second entry at the end must not
		// show it again.
		Play.Enter(1, false);
		Play.Wait(1);
		Assert.True(PauseBehaviour.GamePaused);
		Assert.True(Play.Get<Animator>("HowToPlayPanel").GetBool("Open"));
		Assert.Equal(1, Play.Get<CanvasGroup>("HowToPlayPanel").alpha);
		Assert.Equal("HowToPage1", UnityEngine.Object.FindObjectOfType<HowToPlay>().pages.Single(p => p.activeSelf).name);
		// Page 1 has no Prev button and page 3 no Next button; two Next presses reach page 3.
		Assert.Null(GameObject.Find("HowToPrevButton"));
		Play.Click("HowToNextButton");
		Play.Click("HowToNextButton");
		Assert.NotNull(GameObject.Find("HowToPage3"));
		Assert.Null(GameObject.Find("HowToNextButton"));
		Play.Click("HowToPrevButton");
		Assert.NotNull(GameObject.Find("HowToPage2"));

		Vector3 start = Play.Player;
		string timer = Play.Text("Timer");
		Program.Drag(100, 0, 1);
		// While the tutorial pauses play, a drag moves nothing and the timer text stays the same.
		Assert.Equal(start, Play.Player);
		Assert.Equal(timer, Play.Text("Timer"));

		Play.Click("TutorialCancelButton");
		Assert.False(PauseBehaviour.GamePaused);
		Program.Drag(100, 0, 1);
		Assert.NotEqual(start, Play.Player);
		Assert.NotEqual(timer, Play.Text("Timer"));

		Play.Click("SettingsButton");
		Assert.True(Play.Get<Animator>("SettingsPanel").GetBool("Open"));
		float remaining = Play.Level.timeRemaining;
		Play.Wait(1);
		// The settings panel pauses too, so a second passes with timeRemaining unchanged.
		Assert.Equal(remaining, Play.Level.timeRemaining);
		Play.Click("ResumeButton");
		Play.Wait(1);
		// After Resume, the clock must lose at least 0.9 of the waited second.
		Assert.True(Play.Level.timeRemaining < remaining - 0.9f);

		Play.Click("SettingsButton");
		Play.Click("HowToPlayButton");
		Play.Wait(1);
		Assert.True(Play.Get<Animator>("HowToPlayPanel").GetBool("Open"));
		Assert.Equal(1, Play.Get<CanvasGroup>("HowToPlayPanel").alpha);
		Play.Click("HowToCloseButton");
		Assert.False(Play.Get<Animator>("HowToPlayPanel").GetBool("Open"));
		Play.Click("ResumeButton");
		// Waiting past the remaining time ends the level. QuitButton on the results pauses play,
		// and only entering the level again clears the pause.
		Play.Wait(Play.Level.timeRemaining + 0.5f);
		Play.Click("QuitButton");
		Assert.True(PauseBehaviour.GamePaused);
		Play.Enter(1, false);
		Play.Wait(1);
		Assert.False(PauseBehaviour.GamePaused);
		Assert.False(Play.Get<Animator>("HowToPlayPanel").GetBool("Open"));
	}

	[Fact]
	public void AfterTheLastLevelTheGameCompleteButtonOpensTheHeavenlyGate()
	{
		// The hook gives level 39 eight saved souls before the last level, 40, is entered.
		Play.Begin(Scenes.Map, p => p.GetLevelInfo(39).SoulsSaved = 8);
		Play.Enter(40);
		Assert.Null(GameObject.Find("GameCompleteButton"));
		var stairway = GameObject.FindGameObjectWithTag("Stairway");
		// Neither the game-complete button nor the stairway exists before the last level is
		// completed.
		Assert.Null(stairway);
		Play.CompleteLevel();
		Play.Wait(0.1f);
		Assert.Equal("GAME COMPLETE!", Play.Text("CompleteStatsTitle"));
		Assert.Null(GameObject.Find("ContinueButton"));

		var gate = GameObject.FindGameObjectWithTag("HeavenlyGate");
		Play.Click("GameCompleteButton");
		// Pressing the button moves the gate off sprites[0]; within 1.1 s it is back on sprites[0]
		// and the stairway has appeared.
		Assert.NotSame(gate.GetComponent<SpriteSwapper>().sprites[0], gate.GetComponent<SpriteRenderer>().sprite);
		Play.Wait(1.1f);
		Assert.Same(gate.GetComponent<SpriteSwapper>().sprites[0], gate.GetComponent<SpriteRenderer>().sprite);
		Assert.NotNull(GameObject.FindGameObjectWithTag("Stairway"));
		Play.Wait(3.5f);
		// 3.5 s more fades the stairway to full alpha, shows the heavenly canvas and opens the end
		// panel.
		Assert.Equal(1, GameObject.FindGameObjectWithTag("Stairway").GetComponent<Renderer>().material.color.a);
		Assert.Equal(1, Play.Get<CanvasGroup>("HeavenlyCanvas").alpha);
		Assert.True(Play.Get<Animator>("GameEndPanel").GetBool("Open"));
	}

	[Fact]
	public void ALevelWhoseTimeRunsOutFailsKeepsNothingAndCanBeReplayed()
	{
		var profile = Play.Begin();
		Play.Enter(1);
		Play.PickUpNearestItem();
		// This stops with about 10.4 s left, so the red colour and the timer's sound must have
		// started by then.
		Play.Wait(Play.Level.timeRemaining - 10.4f);
		Assert.Equal(new Color(1, 0, 0), Play.Get<Text>("Timer").color);
		Assert.True(Play.Get<AudioSource>("Timer").isPlaying);

		// Eleven more seconds run the clock out with 0.6 s to spare.
		Play.Wait(11);
		Assert.Equal("LEVEL 1 FAILED!", Play.Text("CompleteStatsTitle"));
		Assert.Equal(LevelStatusRating.NotComplete, GameLevel.LastLevelCompleted.CompletionRating);
		Assert.Equal(0, GameLevel.LastLevelCompleted.TimeBonus);
		Assert.Null(GameObject.Find("ContinueButton"));
		var level = profile.GetLevelInfo(1);
		// A failed level stores no souls, score or items, not even the item picked up earlier.
		Assert.Equal(0, level.SoulsSaved);
		Assert.Empty(level.Scores);
		Assert.Equal(0, level.ItemsCollected);
		Assert.Equal(LevelStatusRating.Inaccessible, profile.GetLevelInfo(2).StatusRating);

		Play.Click("ReplayButton");
		Assert.Equal(Scenes.Level, Application.loadedLevel);
		// Replay reloads the level with the full 60-second timer and play unpaused.
		Assert.Equal("60", Play.Text("Timer"));
		Assert.False(PauseBehaviour.GamePaused);
		// No QuitButton can be pressed in the replayed level while it is running.
		Assert.False(Program.Click("QuitButton", System.IO.TextWriter.Null));
	}

	[Fact]
	public void ThePlayerIsFasterOnPathAndSlowerOnGrassWaterAndCharredGround()
	{
		Play.Begin();
		Play.Enter(1);
		var terrain = UnityEngine.Object.FindObjectOfType<Terrain2D>();
		// The same east drag is measured on path from (2,3), on grass from (2,6) and on water from
		// (8,7).
		float path = Play.DragEastFrom(2, 3), grass = Play.DragEastFrom(2, 6), water = Play.DragEastFrom(8, 7);
		// Charring tiles (3,6) and (5,6) makes the grass-row drag cross charred ground.
		terrain.SetTile(3, 6, true);
		terrain.SetTile(5, 6, true);
		float charred = Play.DragEastFrom(2, 6);
		// Path must beat grass by 50%, so grass 3 needs path above 4.5. Grass must beat water and
		// charred ground by 20%.
		Assert.True(path > grass * 1.5f, path + " " + grass);
		Assert.True(grass > water * 1.2f, grass + " " + water);
		Assert.True(grass > charred * 1.2f, grass + " " + charred);
	}

	[Fact]
	public void TheTileMapperTurnsEachNeighbourMaskIntoATileTypeAndATransform()
	{
		// The mapper is tested on its own, with false passed to its constructor.
		var mapper = new TileValueMapper(false);
		// Each mask maps to a pair: Key is the TileCollection.TileType value and Value the
		// transform index.
		Func<int, int[]> map = mask => { var pair = mapper.GetMappedValue(mask); return new[] { pair.Key, pair.Value }; };
		Assert.Equal(new[] { 0, 0 }, map(0x00));
		Assert.Equal(new[] { 255, 0 }, map(0xff));
		// 0xaa (bits 1, 3, 5 and 7) maps like 0xff, so with those bits set the even bits change
		// nothing.
		Assert.Equal(new[] { 255, 0 }, map(0xaa));
		Assert.Equal(new[] { 2, 0 }, map(0x02));
		// 0x20 gives 0x02's type 2 with transform 4, and 0x28 gives 0x0a's type 14 with transform
		// 6.
		Assert.Equal(new[] { 2, 4 }, map(0x20));
		Assert.Equal(new[] { 34, 0 }, map(0x22));
		Assert.Equal(new[] { 14, 0 }, map(0x0a));
		Assert.Equal(new[] { 14, 6 }, map(0x28));
		Assert.Equal(new[] { 62, 0 }, map(0x2a));
		// Every one of the 256 masks must give a Key that is a defined TileType value.
		Assert.All(Enumerable.Range(0, 256), mask => Assert.True(Enum.IsDefined(typeof(TileCollection.TileType), map(mask)[0]), "mask " + mask));
	}
}
