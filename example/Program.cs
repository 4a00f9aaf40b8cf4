// The console: loads scene 0 and passes the player's taps and drags to the game, running frames
// of 1/30 s. Commands: click NAME, drag DX DY SECONDS, wait SECONDS, show, quit.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
	public static class Program
	{
		public const float FrameTime = 1f / 30f;

		static readonly Vector3 screenCentre = new Vector3(960, 540, 0);

		/// <summary>The optional argument is the save folder.</summary>
		public static void Main(string[] args)
		{
			if (args.Length > 0)
				Application.persistentDataPath = Path.GetFullPath(args[0]);

			Start();
			Console.WriteLine("Commands: click NAME, drag DX DY SECONDS, wait SECONDS, show, quit");
			string line;
			while ((line = Console.ReadLine()) != null && Execute(line, Console.Out))
			{
			}
		}

		/// <summary>Registers the scenes, loads the map and runs its first frame.</summary>
		public static void Start()
		{
			Scenes.Register();
			Engine.LoadScene(Scenes.Map);
			Step();
		}

		/// <summary>One frame; when it ends in a scene load, the new scene's first frame too, as the player sees it.</summary>
		static void Step()
		{
			if (Engine.RunFrame(FrameTime))
				Engine.RunFrame(FrameTime);
		}

		/// <summary>Runs one console command; false after quit.</summary>
		public static bool Execute(string line, TextWriter output)
		{
			var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return true;

			float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : float.NaN).ToArray();
			switch (words[0])
			{
				case "click" when words.Length == 2:
					Click(words[1], output);
					break;
				case "drag" when numbers.Length == 3 && !numbers.Any(float.IsNaN):
					Drag(numbers[0], numbers[1], numbers[2]);
					break;
				case "wait" when numbers.Length == 1 && !float.IsNaN(numbers[0]):
					Wait(numbers[0]);
					break;
				case "show":
					Show(output);
					break;
				case "quit":
					return false;
				default:
					output.WriteLine("Unknown command: " + line.Trim());
					break;
			}
			return true;
		}

		/// <summary>A tap on the active object of that name, then one frame.</summary>
		public static bool Click(string name, TextWriter output)
		{
			var target = GameObject.Find(name);
			if (target == null)
			{
				output.WriteLine("No active object named " + name);
				return false;
			}
			if (!OnScreen(target) || !EventSystem.Press(target))
			{
				output.WriteLine(name + " can't be pressed");
				return false;
			}
			Step();
			return true;
		}

		/// <summary>Presses at the screen centre, holds DX, DY pixels away for the time given, releases.</summary>
		public static void Drag(float dx, float dy, float seconds)
		{
			Engine.SetMouse(screenCentre, true);
			Step();
			Engine.SetMouse(screenCentre + new Vector3(dx, dy, 0), true);
			Wait(seconds);
			Engine.SetMouse(screenCentre + new Vector3(dx, dy, 0), false);
			Step();
		}

		public static void Wait(float seconds)
		{
			for (float t = 0; t < seconds - FrameTime / 2; t += FrameTime)
				Step();
		}

		/// <summary>Off screen: in a closed panel, or under a canvas group at alpha 0.</summary>
		static bool OnScreen(GameObject go)
		{
			for (var t = go.transform; t != null; t = t.parent)
				if ((t.GetComponent<Panel>() != null && !t.GetComponent<Animator>().GetBool("Open")) || (t.GetComponent<CanvasGroup>() != null && t.GetComponent<CanvasGroup>().alpha == 0))
					return false;
			return true;
		}

		/// <summary>What a screen would show: every text on it, and where each moving body is.</summary>
		public static void Show(TextWriter output)
		{
			foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled && OnScreen(t.gameObject)))
				output.WriteLine(text.name + ": " + text.text.Replace(Environment.NewLine, " / "));
			foreach (var body in UnityEngine.Object.FindObjectsOfType<Rigidbody>())
				output.WriteLine(body.name + " at " + body.transform.position);
		}
	}
}
