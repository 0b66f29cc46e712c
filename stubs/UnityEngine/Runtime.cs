// Stand-in for the engine's runtime services: time, input, resources, application paths, prefs, log, random, screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityHost;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1;
		public static float time => (float)Engine.time;
		/// <summary>
		/// Moves by the same fixed step each frame instead of following the wall clock as in Unity.
		/// </summary>
		public static float realtimeSinceStartup => (float)Engine.realtime;
	}

	/// <summary>
	/// Only these keys exist, numbered from 0, so their integer values differ from Unity's.
	/// </summary>
	public enum KeyCode { F1, F2, F3, F4, F5, F6, F7, F11, F12, KeypadPlus, LeftControl, LeftShift, RightShift }

	// Set by the host for one frame.
	public static class Input
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		internal static readonly bool[] mouseUp = new bool[3];
		internal static float scroll;
		public static Vector3 mousePosition { get; internal set; }
		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetMouseButtonUp(int button) => mouseUp[button];
		/// <summary>
		/// Every other axis gives 0, where Unity reports it or throws for an unknown name.
		/// </summary>
		public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" ? scroll : 0;

		internal static void EndFrame() { down.Clear(); Array.Clear(mouseUp); scroll = 0; }
		internal static void Reset() { EndFrame(); held.Clear(); mousePosition = Vector3.zero; }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	// Assets/Resources/<path>.<any extension>: a text file is a TextAsset, any other file a blank placeholder.
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static readonly string[] texts = { ".txt", ".xml", ".json", ".csv", ".bytes" };

		public static Object Load(string path) => Load(path, typeof(Object));
		/// <summary>
		/// Does nothing, unlike Unity, which unloads unreferenced assets.
		/// </summary>
		public static void UnloadUnusedAssets() { }

		public static Object Load(string path, Type systemTypeInstance)
		{
			var type = systemTypeInstance;
			string key = path + "|" + type.FullName;
			if (loaded.TryGetValue(key, out var asset) && asset) return asset;
			string dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path) ?? ""), file = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return null;
			string found = Directory.GetFiles(dir, file + ".*").Where(f => Path.GetFileNameWithoutExtension(f) == file && !f.EndsWith(".meta"))
				.OrderBy(f => !texts.Contains(Path.GetExtension(f).ToLowerInvariant())).ThenBy(f => f, StringComparer.Ordinal).FirstOrDefault();
			if (found == null) return null;
			if (texts.Contains(Path.GetExtension(found).ToLowerInvariant()))
				asset = type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset { name = file, text = File.ReadAllText(found) } : null;
			else if (type == typeof(Object) || type == typeof(GameObject))
			{
				// A placeholder may name, one a line, the children that its art holds (a storybook's pages): they are made
				// now, in order, each an image with a blank sprite.
				var go = new GameObject(file, true, true);
				foreach (var child in File.ReadAllLines(found)) if (child != "")
					((UI.Image)go.transform.Find(child).GetComponent(typeof(UI.Image))).sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
				asset = go;
			}
			else if (typeof(Component).IsAssignableFrom(type)) asset = new GameObject(file, true, true).GetComponent(type);
			else if (!type.IsAbstract && type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				asset = (Object)Activator.CreateInstance(type, true);
				asset.name = file;
			}
			if (asset) loaded[key] = asset;
			return asset;
		}
	}

	public enum RuntimePlatform { OSXPlayer, LinuxPlayer }

	public static class Application
	{
		internal static string data, persistent;
		public static bool isPlaying => true;
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static string dataPath => data ??= Environment.GetEnvironmentVariable("UNITY_DATA_PATH") ?? FindAssets();
		public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
		public static string persistentDataPath
		{
			get
			{
				persistent ??= Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
					?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game");
				Directory.CreateDirectory(persistent);
				return persistent;
			}
		}

		// The nearest "Assets" folder with StreamingAssets inside, upward from the current directory.
		static string FindAssets()
		{
			foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
					if (Directory.Exists(Path.Combine(d.FullName, "Assets", "StreamingAssets"))) return Path.Combine(d.FullName, "Assets");
			return Path.Combine(Directory.GetCurrentDirectory(), "Assets");
		}

		/// <summary>
		/// The address is only recorded and printed; nothing opens it.
		/// </summary>
		public static void OpenURL(string url) { Host.OpenedUrls.Add(url); Console.WriteLine("Application.OpenURL: " + url); }
		/// <summary>
		/// Only sets a flag and prints; the program goes on running.
		/// </summary>
		public static void Quit() { Host.Quitted = true; Console.WriteLine("Application.Quit"); }
	}

	// Kept in a file under the persistent data folder.
	public static class PlayerPrefs
	{
		public static void DeleteAll() => File.Delete(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"));
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
		/// <summary>
		/// Only prints, whereas Unity pauses the editor.
		/// </summary>
		public static void Break() => Console.WriteLine("Debug.Break");
	}

	public static class Random
	{
		/// <summary>
		/// Seeded with 0, so every run draws the same numbers, unlike Unity's arbitrary startup
		/// seed.
		/// </summary>
		static System.Random rng = new System.Random(0);
		public static void InitState(int seed) => rng = new System.Random(seed);
		/// <summary>
		/// Can give 0 but never 1, while Unity's value can give both.
		/// </summary>
		public static float value => (float)rng.NextDouble();
		public static int Range(int min, int max) => min == max ? min : min + (int)(rng.NextDouble() * (max - min));
	}

	public struct Resolution { public int width, height; }

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width { get; private set; }
		public static int height { get; private set; }
		public static bool fullScreen { get; set; }
		public static int sleepTimeout { get; set; }
		public static Resolution currentResolution => new Resolution { width = 1920, height = 1080 };
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; fullScreen = fullscreen; }
		static Screen() => Reset();
		internal static void Reset() { SetResolution(1024, 768, false); sleepTimeout = SleepTimeout.SystemSetting; }
	}

	public static class SystemInfo
	{
		public static string graphicsDeviceVersion => "OpenGL 4.5";
	}
}
