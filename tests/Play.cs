using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game as a player would, through the scenes the example builds: taps and drags from
/// the console's own commands, one frame of 1/30 s at a time.
/// </summary>
static class Play
{
	static Play()
	{
		Scenes.Register();
	}

	/// <summary>A save folder of its own, a new current profile, then the scene loaded and started.</summary>
	public static UserProfile Begin(int scene = Scenes.Map, Action<UserProfile> setup = null)
	{
		UserProfile.Current = null;
		Application.persistentDataPath = NewFolder();
		PauseBehaviour.GamePaused = false;
		UnityEngine.Random.InitState(7);
		var profile = UserProfile.CreateProfile("Player");
		UserProfile.Current = profile;
		setup?.Invoke(profile);
		Engine.LoadScene(scene);
		Engine.RunFrame(Program.FrameTime);
		return profile;
	}

	public static string NewFolder()
	{
		return Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
	}

	public static void Click(string name)
	{
		Assert.True(Program.Click(name, TextWriter.Null), "could not press " + name);
	}

	public static void Wait(float seconds) { Program.Wait(seconds); }

	public static T Get<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }

	public static string Text(string name) { return Get<Text>(name).text; }

	public static Vector3 Player { get { return GameObject.Find("Player").transform.position; } }

	public static GameLevel Level { get { return UnityEngine.Object.FindObjectOfType<GameLevel>(); } }

	public static SoulCollectable[] Souls { get { return UnityEngine.Object.FindObjectsOfType<SoulCollectable>(); } }

	/// <summary>From the map: opens the level's panel and enters; the first level's tutorial is closed once it shows.</summary>
	public static void Enter(int level, bool closeTutorial = true)
	{
		Click("Level" + level + "Button");
		Click("EnterButton");
		if (closeTutorial && level == 1)
		{
			Wait(0.5f);
			Click("TutorialCancelButton");
		}
	}

	/// <summary>Short drags towards the target until done; false if the time ran out first.</summary>
	public static bool WalkTo(Func<Vector3> target, Func<bool> done, float seconds = 20)
	{
		for (float t = 0; t < seconds && !done(); t += 0.3f)
		{
			Vector3 delta = target() - Player;
			float pixels = Mathf.Min(100, new Vector2(delta.x, delta.z).magnitude * 40);
			if (pixels < 5)
				Wait(0.3f);
			else
				Program.Drag(delta.x / delta.magnitude * pixels, delta.z / delta.magnitude * pixels, 0.3f - 2 * Program.FrameTime);
		}
		return done();
	}

	/// <summary>From a standstill on that tile, a full drag east for that time; how far east the player got.</summary>
	public static float DragEastFrom(int x, int y, float seconds = 0.4f)
	{
		var terrain = UnityEngine.Object.FindObjectOfType<Terrain2D>();
		var player = GameObject.Find("Player");
		player.transform.position = terrain.GetPosition(terrain.Data.tiles[x, y]);
		player.GetComponent<Rigidbody>().velocity = Vector3.zero;
		Wait(0.1f);
		Program.Drag(100, 0, seconds);
		return player.transform.position.x - terrain.GetPosition(terrain.Data.tiles[x, y]).x;
	}

	public static void PickUpNearestItem()
	{
		var item = UnityEngine.Object.FindObjectsOfType<ItemCollectable>().OrderBy(i => (i.transform.position - Player).sqrMagnitude).First();
		Assert.True(WalkTo(() => item.transform.position, () => !item.enabled), "no item was picked up");
	}

	/// <summary>
	/// Gathers the nearest soul, waits by the church until a soul is saved, then leaves through the
	/// exit gate, which ends the level and opens the results panel.
	/// </summary>
	public static void CompleteLevel()
	{
		var level = Level;
		var soul = Souls.Where(s => s.soul.CurrentState == SoulState.Neutral).OrderBy(s => (s.transform.position - Player).sqrMagnitude).First();
		Assert.True(WalkTo(() => soul.transform.position, () => soul.soul.CurrentState != SoulState.Neutral), "no soul was gathered");
		Assert.True(WalkTo(() => ChurchSingleton.position, () => level.CountForState(SoulState.Saved) > 0, 40), "no soul was saved");
		var gate = GameObject.Find("ExitGate");
		Assert.True(WalkTo(() => gate.transform.position, () => !level.enabled), "the exit gate was not reached");
		Wait(0.1f);
	}

	/// <summary>Presses the answer that is right, or the first one that is wrong.</summary>
	public static void Answer(bool right)
	{
		Click(UnityEngine.Object.FindObjectsOfType<AnswerReference>().First(a => a.correct == right).name);
	}

	/// <summary>Starts the console program itself with this save folder, types the input and returns what it wrote.</summary>
	public static string[] Run(string save, string input)
	{
		var start = new ProcessStartInfo("dotnet")
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false
		};
		start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
		start.ArgumentList.Add(save);
		using (var process = Process.Start(start))
		{
			process.StandardInput.Write(input);
			process.StandardInput.Close();
			var errors = process.StandardError.ReadToEndAsync();
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			return new[] { output, errors.Result };
		}
	}
}
