using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The game's texts by key. A language file is StreamingAssets/Localization/&lt;Language&gt;.txt
/// in UTF-8, one "key=text" per line (split at the first '='; "\n" in the text is a line break;
/// lines without '=' are ignored). The last file loaded is the one used.
/// </summary>
public class LanguageManager_js {

	private static Dictionary<string, string> texts = new Dictionary<string, string>();

	public static void LoadLanguageFile(Language_js lng) {
		string path = Path.Combine(Path.Combine(Application.streamingAssetsPath, "Localization"), lng + ".txt");
		if (!File.Exists(path)) { Debug.LogWarning("No language file: " + path); return; }
		texts = new Dictionary<string, string>();
		foreach (string line in File.ReadAllLines(path)) {
			int i = line.IndexOf('=');
			if (i > 0) texts[line.Substring(0, i).Trim()] = line.Substring(i + 1).Replace("\\n", "\n");
		}
	}

	/// <summary>
	/// "BAD KEY" for a key the file lacks (IntroController hides such texts).
	/// </summary>
	public static string GetText(string key) {
		string s;
		return key != null && texts.TryGetValue(key, out s) ? s : "BAD KEY";
	}
}
