// Stand-in for the engine's runtime services: Time, Input (mouse and touches, set by the host),
// Application (scene loading by build index, persistentDataPath), PlayerPrefs (kept in a file in
// persistentDataPath), Resources (txt and png files in the Resources folder beside the program),
// Debug (standard error) and LayerMask names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageSharp;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static Vector3 mouse;
		static bool pressed, wasPressed, down, up;

		/// <summary>The host's touches for the coming frames.</summary>
		public static readonly List<Touch> touches = new List<Touch>();

		internal static void Set(Vector3 position, bool press)
		{
			mouse = position;
			pressed = press;
		}

		internal static void NextFrame()
		{
			down = pressed && !wasPressed;
			up = !pressed && wasPressed;
			wasPressed = pressed;
		}

		public static Vector3 mousePosition { get { return mouse; } }
		/// <summary>
		/// Only button 0 can ever report pressed here; Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && pressed; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
	}

	public static class Application
	{
		static string dataPath = Path.Combine(AppContext.BaseDirectory, "save");

		public static bool isPlaying { get { return true; } }

		public static int loadedLevel { get; internal set; }

		/// <summary>Loads the scene with this build index at the end of the frame.</summary>
		public static void LoadLevel(int index) { Engine.RequestLoad(index); }

		/// <summary>The save folder; the host may point it elsewhere.</summary>
		public static string persistentDataPath
		{
			get { return dataPath; }
			// Unity's persistentDataPath is read-only; this setter exists only in the stub.
			set { dataPath = value; }
		}
	}

	public static class PlayerPrefs
	{
		static string loadedFrom;
		static Dictionary<string, int> values = new Dictionary<string, int>();

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, int> Values
		{
			get
			{
				if (loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					values = File.Exists(FilePath)
						? File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
						: new Dictionary<string, int>();
				}
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Values.TryGetValue(key, out int value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
			Directory.CreateDirectory(Application.persistentDataPath);
			// Each SetInt rewrites the whole file at once. Unity keeps changes in memory until
			// PlayerPrefs.Save or the application quits.
			File.WriteAllLines(FilePath, values.Select(p => p.Key + "=" + p.Value));
		}
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }

		public string text { get; private set; }
	}

	public static class Resources
	{
		static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		/// <summary>A TextAsset from path.txt or a Texture2D from path.png; null when there is no such file.</summary>
		public static T Load<T>(string path) where T : Object
		{
			string file = Path.Combine(Folder, path);
			// Only a T of exactly TextAsset or Texture2D loads anything. Unity also loads through
			// a base type such as Object or Texture, and many other asset types.
			if (typeof(T) == typeof(TextAsset) && File.Exists(file + ".txt"))
				return (T)(Object)new TextAsset(File.ReadAllText(file + ".txt")) { name = path };

			if (typeof(T) == typeof(Texture2D) && File.Exists(file + ".png"))
			{
				var image = ImageResult.FromMemory(File.ReadAllBytes(file + ".png"), ColorComponents.RedGreenBlueAlpha);
				var texture = new Texture2D(image.Width, image.Height) { name = path };
				for (int y = 0; y < image.Height; y++)
				{
					for (int x = 0; x < image.Width; x++)
					{
						int from = ((image.Height - 1 - y) * image.Width + x) * 4;
						texture.pixels[y * image.Width + x] = new Color32(image.Data[from], image.Data[from + 1], image.Data[from + 2], image.Data[from + 3]);
					}
				}
				return (T)(Object)texture;
			}

			return null;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }

		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}

	public static class LayerMask
	{
		internal static readonly Dictionary<string, int> names = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
		};

		public static int NameToLayer(string layerName)
		{
			return names.TryGetValue(layerName, out int layer) ? layer : -1;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(int sceneBuildIndex) { Application.LoadLevel(sceneBuildIndex); }
	}
}
