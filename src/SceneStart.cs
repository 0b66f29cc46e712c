using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start. Unity would load the one scene, which is not here: this creates the scene's root objects from a blank
/// placeholder, adds the game's components to them in an order in which each Awake finds what it reads, and sets the
/// inspector values that the scripts need. SceneController.Start then opens the first screen.
/// </summary>
public static class SceneStart {
	[RuntimeInitializeOnLoadMethod]
	public static void Load() {
		// The main camera comes first, so that it is Camera.main.
		Wake(Root("Main Camera", typeof(Camera), typeof(tk2dCamera), typeof(clickManager)));
		Wake(Root("GameModes", typeof(GameModes)));
		Wake(Root("Players", typeof(Players), typeof(UserSettings), typeof(ScoreController)));
		Wake(Root("Sound", typeof(SoundManager), typeof(bgMusic), typeof(CallSound)));
		// The cursor shows one of its children only: the registry's prefabs are not among them. Its images, one per CursorState.
		var pointer = Root("cursor", typeof(cursor));
		foreach(var state in Enum.GetNames(typeof(CursorState))) Child(pointer, state);
		Wake(pointer);
		var res = (Res)Root("Res", typeof(Res)).GetComponent(typeof(Res));
		res.prefabItemDropped = (GameObject)Resources.Load("Prefabs/prefabItemDropped", typeof(GameObject));
		res.prefabItemDropped.AddComponent(typeof(ItemDropped));
		res.craftingItem.AddComponent(typeof(craftingItem));
		res.multyItem.AddComponent(typeof(craftingItem));
		res.prefabResourceDropped = (GameObject)Resources.Load("Prefabs/prefabResourceDropped", typeof(GameObject));
		res.prefabResourceDropped.AddComponent(typeof(ResDropped));
		res.prefabResourceDropped.transform.GetChild(0).gameObject.AddComponent(typeof(clickable));
		Wake(res.gameObject);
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
		// On the screen (1024x768, centred): the upper panel along the top, the inventory at the bottom left; the tutorial points at them.
		iui.root.Find("upperPanel").localPosition = new Vector3(0, 340, 0);
		Child(iui.root.gameObject, "inventory", typeof(Inventory)).transform.localPosition = new Vector3(-400, -330, 0);
		Child(iui.root.gameObject, "CraftingPanel", typeof(CraftingPanel));
		Child(iui.root.gameObject, "MultyItemPanel", typeof(MultyItemPanel));
		Wake(ui);
		var helper = Root("ui_helper", typeof(ui_helper));
		Wake(helper);
		Wake(WithRoot("Map", "back", typeof(MapController)));
		foreach(var screen in new[] { typeof(MenuController), typeof(LoadingController), typeof(IntroController), typeof(CEController),
			typeof(MoreGamesController), typeof(ShopController), typeof(SurveyController), typeof(VideoController), typeof(LogoController) })
			Wake(WithRoot(screen.Name, "back", screen));
		var intro = IntroController.instance;
		Child(intro.gameObject, "back/ui/back/text");
		intro.page3d = (SkinnedMeshRenderer)Child(intro.gameObject, "back/art/book/page3d").GetComponent(typeof(SkinnedMeshRenderer));
		intro.page3d.materials = new[] { new Material("page front"), new Material("page back") }; // the turning sheet's two faces
		var games = MoreGamesController.instance;
		games.messages = new[] { "https://example.com/games/1", "https://example.com/games/2" };
		foreach(var item in new[] { Child(games.gameObject, "back/games/0"), Child(games.gameObject, "back/games/1") })
			((Button)item.GetComponent(typeof(Button))).onClick.AddListener(() => games.GameClick(item.transform));
		// The shop: category buttons 0..9 and the two item buttons, wired to its pointer handlers; item images and decorations.
		var shop = ShopController.instance;
		shop.links = new GameObject[20];
		for(int i = 0; i < 20; i++) { Child(shop.gameObject, "back/ui/src/" + i); shop.links[i] = Child(shop.gameObject, "back/decorations/" + i, typeof(SpriteRenderer)); }
		for(int i = 0; i < 12; i++) {
			var b = Child(shop.gameObject, i < 10 ? "back/ui/frame/mask/buttons/" + i : "back/ui/frame/select/" + (i - 10));
			if(i < 10) b.transform.localPosition = new Vector3(100 * i - 450, 0, 0);
			var trigger = (EventTrigger)b.AddComponent(typeof(EventTrigger));
			foreach(var (type, handler) in new (EventTriggerType, Action<Transform>)[] { (EventTriggerType.PointerEnter, shop.OnButtonEnter),
				(EventTriggerType.PointerExit, shop.OnButtonExit), (EventTriggerType.PointerClick, shop.OnButtonClick) }) {
				var e = new EventTrigger.Entry { eventID = type };
				e.callback.AddListener(_ => handler(b.transform));
				trigger.delegates.Add(e);
			}
		}
		var windows = Root("UI_windows");
		foreach(var window in new[] { typeof(windowAchivments), typeof(windowAreYou), typeof(windowAreYouDel), typeof(windowAreYouTutorial),
			typeof(windowBriffing), typeof(windowCreature), typeof(windowCredits), typeof(windowCrystall), typeof(windowExtras), typeof(windowHelp),
			typeof(windowInGameMenu), typeof(windowInfo), typeof(windowInfoMorph), typeof(windowLooser), typeof(windowMode), typeof(windowMoreGames),
			typeof(windowNewPlayer), typeof(windowOptions), typeof(windowProfiles), typeof(windowReplay), typeof(windowSecretItem),
			typeof(windowTableOfRecords), typeof(windowTutorial), typeof(windowTutorialBrif), typeof(windowWinner) })
			Child(windows, window.Name, window);
		foreach(var button in new[] { "window/header/button_x", "window/content/dontshow/cb" }) Child(windows, "windowTutorial/" + button, typeof(clickable));
		// The briefing's four task rows, hidden until it lists the level's tasks.
		for(int i = 0; i < 4; i++) Child(windows, "windowBriffing/window/content/up/frame/" + i).SetActive(false);
		// The achievements list: entry a<i> with its key in t1 (translated by its LocalizationLoader after windowAchivments has read it), in the order of AchievementScores.
		var achievements = "Originator Level1 Level2 Level3 Level4 Level5 Level6 Winner Excellence Collector Richman Waterboy Woodcutter Wizard Repairman Modernizer Traveler Hero Fanat TreeFriends Manager".Split(' ');
		for(int i = 0; i < achievements.Length; i++) {
			((Text)Child(windows, "windowAchivments/window/content/List/ScrollPanel/a" + i + "/t1").GetComponent(typeof(Text))).text = "Achievements." + achievements[i];
			Child(windows, "windowAchivments/window/content/List/ScrollPanel/a" + i, typeof(LocalizationLoader));
		}
		// The extras' page buttons, and guide buttons named by level (0 = the general guide) with their label.
		foreach(var page in "wallpaper conceptart morph collectables alchemy guide".Split(' ')) {
			var b = Child(windows, "windowExtras/window/content/up/buttons/ui/" + page);
			((Button)b.GetComponent(typeof(Button))).onClick.AddListener(() => windowExtras.instance.btnSelect(b));
		}
		foreach(var guide in new[] { "0", "25" }) {
			var b = Child(windows, "windowExtras/window/content/up/buttons/guideButtons/" + guide);
			b.transform.Find("Text").GetComponent(typeof(Text));
			((Button)b.GetComponent(typeof(Button))).onClick.AddListener(() => windowExtras.instance.btnGuideClick(b));
		}
		Wake(windows);
		// Tutorial starts before GameController, whose Start resets it.
		Wake(Root("Tutorial", typeof(Tutorial)));
		var game = Root("GameController", typeof(GameController), typeof(ms_manager));
		((GameController)game.GetComponent(typeof(GameController))).gameManager = (GameManager)game.GetComponent(typeof(ms_manager));
		Wake(game);
		foreach(var controller in new[] { typeof(XmlController), typeof(BuildingsController), typeof(UnitsController), typeof(WayPointsController),
			typeof(EnvController), typeof(TimerController), typeof(TasksController), typeof(BonusController),
			typeof(FireController), typeof(UnitStack), typeof(EditorController), typeof(CinemaController), typeof(GLPath),
			typeof(Dialogue), typeof(Achievements), typeof(AchievementEditor), typeof(LayerMapController), typeof(UIAnim),
			typeof(Localization), typeof(lines) })
			Wake(Root(controller.Name, controller));
		// The road drawn over a level's background (Path/road/road.jpg) until a level file sets its own.
		EditorController.instance.TexturePath = true;
		EditorController.instance.TexturePathSecondTexture = "road";
		// Hidden in the scene until shown: the tutorial hint, the focus-lost pause plane, the dialogue frame and its skip button, "click to start".
		((Text)iui.root.Find("Tutorial/root/window/click").GetComponent(typeof(Text))).text = "Tutorial.click";
		foreach(var hidden in new[] { iui.root.Find("Tutorial/root"), iui.root.Find("focusout"), Dialogue.instance.transform.Find("root"), Dialogue.instance.transform.Find("up/btnSkip"),
			helper.transform.Find("ClickToStart") }) hidden.gameObject.SetActive(false);
		BuildingsController.instance.HighlightCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.6f, 1), new Keyframe(1.2f, 0));
		Tutorial.instance.UIButton = null; // no hint waits for a panel button at the start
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
