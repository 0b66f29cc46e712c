using UnityEngine;

/// <summary>
/// The build's flags, as the inspector sets them: the collector's edition with the survey on, logo
/// and video shown, cheats and the level editor off.
/// </summary>
[System.Serializable]
public class GameModes : MonoBehaviour {

	[System.NonSerialized]
	public static GameModes instance;

	public bool CE = true;
	public bool showLogo = true;
	public bool showVideo = true;
	public bool Survey = true;
	/// <summary>
	/// Developer build: F11 toggles CheaterOn, which turns the cheat keys on.
	/// </summary>
	public bool Cheater = false;
	public bool CheaterOn = false;
	/// <summary>
	/// With CheaterOn: resources are not spent.
	/// </summary>
	public bool ScrollLock = false;
	public bool EditorDisabled = true;
	public bool DontUsePause = false;

	public virtual void Awake() {
		instance = this;
	}

	public static void LogDev(string s) {
		Debug.Log(s);
	}
}
