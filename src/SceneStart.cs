using System;
using UnityEngine;

/// <summary>
/// The start. Unity would load the one scene, which is not here: this creates the scene's root objects from a blank
/// placeholder, adds the game's components to them in an order in which each Awake finds what it reads, and sets the
/// inspector values that the jobs need. SceneController.Start then opens the first screen.
/// </summary>
public static class SceneStart {
	[RuntimeInitializeOnLoadMethod]
	public static void Load() {
		// The main camera comes first, so that it is Camera.main.
		Wake(Root("Main Camera", typeof(Camera), typeof(tk2dCamera), typeof(clickManager)));
		Wake(Root("GameModes", typeof(GameModes)));
		Wake(Root("Players", typeof(Players), typeof(UserSettings), typeof(ScoreController)));
		Wake(Root("Sound", typeof(SoundManager), typeof(bgMusic), typeof(CallSound)));
		Wake(Root("Res", typeof(Res), typeof(cursor)));
		var level = Root("Level");
		Child(level, "Background", typeof(clickable));
		foreach(var name in new[] { "Map", "Buildings", "Units", "Env", "sfx" }) Child(level, name);
		Wake(level);
		var cams = Root("2D");
		Child(cams, "cam_hl", typeof(Camera)); Child(cams, "cam_hlLevel1", typeof(Camera));
		Wake(cams);
		var ui = WithRoot("iUI", "root", typeof(iUI), typeof(LanguageController_js));
		var iui = (iUI)ui.GetComponent(typeof(iUI));
		iui.Language = Language_js.English;
		((LanguageController_js)ui.GetComponent(typeof(LanguageController_js))).currentLanguage = Language_js.English;
		iui.Difficult = -1;
		Child(iui.root.gameObject, "InfoPanel", typeof(InfoPanel));
		Child(iui.root.gameObject, "buildPlaceUI", typeof(UIPanel_buildingPlace));
		Child(iui.root.gameObject, "UIPanel", typeof(UIPanel_exchange), typeof(UIPanel_items));
		Child(iui.root.gameObject, "timer_panel", typeof(Cutscenes));
		Wake(ui);
		Wake(Root("ui_helper", typeof(ui_helper)));
		Wake(WithRoot("Map", "back", typeof(MapController)));
		foreach(var screen in new[] { typeof(MenuController), typeof(LoadingController), typeof(IntroController), typeof(CEController),
			typeof(MoreGamesController), typeof(ShopController), typeof(SurveyController), typeof(VideoController), typeof(LogoController) })
			Wake(WithRoot(screen.Name, "back", screen));
		var windows = Root("UI_windows");
		foreach(var window in new[] { typeof(windowAchivments), typeof(windowAreYou), typeof(windowAreYouDel), typeof(windowAreYouTutorial),
			typeof(windowBriffing), typeof(windowCreature), typeof(windowCredits), typeof(windowCrystall), typeof(windowExtras), typeof(windowHelp),
			typeof(windowInGameMenu), typeof(windowInfo), typeof(windowInfoMorph), typeof(windowLooser), typeof(windowMode), typeof(windowMoreGames),
			typeof(windowNewPlayer), typeof(windowOptions), typeof(windowProfiles), typeof(windowReplay), typeof(windowSecretItem),
			typeof(windowTableOfRecords), typeof(windowTutorial), typeof(windowTutorialBrif), typeof(windowWinner) })
			Child(windows, window.Name, window);
		Wake(windows);
		var game = Root("GameController", typeof(GameController), typeof(ms_manager));
		((GameController)game.GetComponent(typeof(GameController))).gameManager = (GameManager)game.GetComponent(typeof(ms_manager));
		Wake(game);
		foreach(var controller in new[] { typeof(XmlController), typeof(BuildingsController), typeof(UnitsController), typeof(WayPointsController),
			typeof(EnvController), typeof(TimerController), typeof(TasksController), typeof(BonusController), typeof(Inventory), typeof(CraftingPanel),
			typeof(MultyItemPanel), typeof(FireController), typeof(UnitStack), typeof(EditorController), typeof(CinemaController), typeof(GLPath),
			typeof(Tutorial), typeof(Dialogue), typeof(Achievements), typeof(AchievementEditor), typeof(LayerMapController), typeof(UIAnim),
			typeof(Localization), typeof(lines) })
			Wake(Root(controller.Name, controller));
		Wake(Root("SceneController", typeof(SceneController)));
	}

	// A root object of the scene, inactive until Wake, so that its components wake after their values are set.
	static GameObject Root(string name, params Type[] components) {
		var go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Scene"));
		go.name = name;
		go.SetActive(false);
		foreach(var c in components) go.AddComponent(c);
		return go;
	}

	// An object whose first child is the root of its content, as a screen root that SceneController switches.
	static GameObject WithRoot(string name, string first, params Type[] components) {
		var go = Root(name);
		go.transform.Find(first);
		foreach(var c in components) go.AddComponent(c);
		return go;
	}

	static GameObject Child(GameObject parent, string name, params Type[] components) {
		var go = parent.transform.Find(name).gameObject;
		foreach(var c in components) go.AddComponent(c);
		return go;
	}

	static void Wake(GameObject go) {
		go.SetActive(true);
	}
}
