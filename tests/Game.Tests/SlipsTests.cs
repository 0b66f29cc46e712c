// The slips of the first commit's code, one test per rule (issue 10).
using System.Linq;
using UnityEngine;
using Xunit;

public class SlipsTests : GameTest {
	const string W = "/UI_windows/";
	static BuildingComponent B(string name) => BuildingsController.instance.Buildings.FirstOrDefault(b => b.building.Name == name);
	static int Locks => clickManager.instance.Lockers.Length;

	void Load(string level) {
		Play("wait 3", "set /iUI iUI Difficult 1");
		StartLevel(level);
		Play("wait 8", "click /Level/Background", "wait 1");
	}

	// A fresh player's first Play opens the map.
	[Fact]
	public void FirstPlayOpensTheMap() {
		FirstPlayer("Anna");
		Play("press /MenuController btnPlay", "wait 1", "press " + W + "windowMode Ok", "wait 2");
		Assert.Equal(Scene.Map, SceneController.instance.currentScene);
	}

	// Every window frees only the click lock it took; the tutorial window closes and its box switches hints.
	[Fact]
	public void WindowsKeepClickLocksBalanced() {
		bool hints = Tutorial.instance.dontShowAgain;
		Play("wait 3", "press " + W + "windowTutorial Show", "click " + W + "windowTutorial/window/content/dontshow/cb", "click " + W + "windowTutorial/window/header/button_x", "wait 1");
		Assert.Equal(!hints, Tutorial.instance.dontShowAgain);
		Assert.Equal(WindowState.closed, windowTutorial.instance.windowState);
		Play("press " + W + "windowBriffing Show", "press " + W + "windowInGameMenu Show", "press " + W + "windowOptions Show", "wait 1");
		Assert.Equal(3, Locks);
		Play("press " + W + "windowOptions OnReplay", "wait 1");
		Assert.Equal(1, Locks);
		Play("press " + W + "windowInGameMenu Show", "press " + W + "windowTutorialBrif Show", "press " + W + "windowTutorialBrif Ok", "wait 1");
		Assert.Equal(WindowState.closed, windowTutorialBrif.instance.windowState);
		Play("press " + W + "windowBriffing Hide", "wait 1");
		Assert.Equal(1, Locks);
	}

	// Winning the last level without its outro (none ships) goes back to the map; the localization offsets load.
	[Fact]
	public void MissingOutroLeadsToTheMapAndOffsetsLoad() {
		Play("wait 10", "set /GameController GameController LevelName mslevel40", "press " + W + "windowWinner Ok", "wait 2");
		Assert.Equal(Scene.Map, SceneController.instance.currentScene);
		var offsets = (System.Collections.IDictionary)typeof(Localization).GetField("params", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Localization.instance);
		Assert.NotEmpty(offsets);
	}

	// What the level file sets stays: workers per house level, the bonus building's level, the drop.
	[Fact]
	public void LevelLoadKeepsWhatTheFileSets() {
		Load("el4level33");
		Assert.Equal(2, UnitsController.instance.Units(B("WorkerHouse")).Length);
		Assert.Equal(1, B("Shoemaker").Level);
		Assert.Equal(new[] { 0, 0, 3, 0, 0, 0 }, B("restree").building.LevelParams[0].Drop);
	}

	// The chosen item and the chosen exchange are the ones given; a food bush uses the item it needs.
	[Fact]
	public void ChoicesAndNeedsAreTheOnesUsed() {
		Load("el4level33");
		Play(ClickOn("chest"), "wait 1", "click /iUI/root/UIPanel/button(Clone)", "wait 15");
		Assert.NotNull(Inventory.instance.Get("gem"));
		Assert.Null(Inventory.instance.Get("key"));
		int[] before = (int[])iUI.instance.Resources.Clone();
		Play(ClickOn("market"), "wait 1", "click /iUI/root/UIPanel/button(Clone)", "wait 15");
		Assert.Equal(new[] { before[0] - 10, 5 }, new[] { iUI.instance.Resources[0], iUI.instance.Resources[3] });
		Play(ClickOn("Foodbush"), "wait 15");
		Assert.Null(Inventory.instance.Get("herb"));
	}

	// A level's action trigger fires, the town hall's bonus worker (a taxman) joins, and the next level starts without the triggers.
	[Fact]
	public void ActionTriggersFireAndAreCleared() {
		Load("el4level33");
		Play(ClickOn("restree"), "wait 15");
		Assert.Null(B("Tree"));
		Play("press /Level/Buildings/Main AddBonusWorker", "wait 1");
		Assert.Equal(2, UnitsController.instance.Units(B("Main")).Length);
		Play("press /SceneController SetScene Map", "wait 3");
		Assert.Empty(GameController.instance.Actions);
	}

	// The guide opened in a level stops the level music and starts it again when it closes.
	[Fact]
	public void LevelMusicComesBackAfterTheGuide() {
		Load("el4level33");
		Play("wait 5", "press " + W + "windowExtras Show", "wait 1");
		Assert.Equal(0, SoundManager.instance.IsPlaying(CallSound.instance.levelMusic));
		Play("press " + W + "windowExtras Ok", "wait 1");
		Assert.Equal(1, SoundManager.instance.IsPlaying(CallSound.instance.levelMusic));
	}
}
