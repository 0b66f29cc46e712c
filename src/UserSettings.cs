using UnityEngine;

/// <summary>
/// The active player's settings (difficulty, volumes, full screen, custom cursor, intro, tutorial
/// hints): Load puts the profile's values into the game, Save stores the ones in use through
/// Players. The active player's settings are loaded at start.
/// </summary>
[System.Serializable]
public class UserSettings : MonoBehaviour {

	[System.NonSerialized]
	public static UserSettings instance;

	public virtual void Awake() {
		instance = this;
	}

	public virtual void Start() {
		Load();
	}

	public virtual void Load() {
		Players.User u = Players.instance.ActiveUser;
		iUI.instance.Difficult = u.difficult;
		config.volSnd = u.volSnd;
		config.volMuz = u.volMuz;
		config.volVoi = u.volVoi;
		config.FullScreen = u.fullScreen;
		config.CustomCursor = u.customCursor;
		config.showIntro = u.showIntro;
		Tutorial.instance.dontShowAgain = u.dontShowAgain;
		SoundManager.instance.ResetVolume();
		cursor.instance.UpdateCursor();
	}

	public virtual void Save() {
		Players.instance.SaveXml();
	}
}
