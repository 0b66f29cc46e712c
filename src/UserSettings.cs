using UnityEngine;

/// <summary>
/// The active player's settings (difficulty, volumes, full screen, custom cursor, intro, tutorial
/// hints) and progress (CE pickups, shop purchases and coins): Load puts the profile's values into the game, Save stores the ones in use through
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
		CEController.instance.Reset();
		if (u.morphs != null) {
			CEController.instance.MorphObjects = u.morphs;
			CEController.instance.CollectObjects = u.collects;
			CEController.instance.Leafs = u.leafs;
		}
		ShopController.instance.builded = u.shop != null ? u.shop : new bool[20];
		ShopController.instance.money = u.money;
		SoundManager.instance.ResetVolume();
		cursor.instance.UpdateCursor();
		windowOptions.instance.checkFullScreen();
	}

	public virtual void Save() {
		Players.instance.SaveXml();
	}
}
