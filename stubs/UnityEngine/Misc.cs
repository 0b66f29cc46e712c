// Stand-in for UnityEngine's GUILayout, WWW, TextMesh and TextGenerator; also resets the statics of these stand-in files.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class GUILayoutOption { }

	// Immediate-mode GUI with nothing drawn: fields hand back the value they were given.
	public static class GUILayout
	{
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static string TextField(string text, params GUILayoutOption[] options) => text;
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => value;
		public static GUILayoutOption Width(float width) => new GUILayoutOption();
	}

	// Reads a local file (file:// URL or plain path) at once; nothing is fetched from the network.
	public class WWW : IDisposable
	{
		public string text = "";
		public WWW(string url)
		{
			string path = url.StartsWith("file://") ? url.Substring(7) : url;
			if (!url.Contains("://") || url.StartsWith("file://")) text = File.Exists(path) ? File.ReadAllText(path) : "";
		}
		public void Dispose() { }
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public struct TextGenerationSettings { }
	// Sizes from the character count at the default font size of 14: a character is half of it wide, a line 1.2 of it high.
	public class TextGenerator
	{
		public float GetPreferredWidth(string str, TextGenerationSettings settings) => (str ?? "").Split('\n').Max(l => l.Length) * 7f;
		public float GetPreferredHeight(string str, TextGenerationSettings settings) => (str ?? "").Split('\n').Length * 14 * 1.2f;
	}
	// Called by the host's reset, so that no state of these stand-ins outlives a run.
	internal static class StandInStatics
	{
		internal static void Reset() { GL.VertexCount = 0; AudioListener.pause = false; RenderTexture.active = null; }
	}
}
