// The start, the screens, player profiles, options, difficulty, the map, the intro, the pause menu, links, credits and quit.
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;

public class MenuTests : GameTest {
	/// <summary>
	/// Path of the name input in the new-player window. Every "type" step writes its text into this
	/// input, so a change to that window's layout must be made here.
	/// </summary>
	const string NewName = "/UI_windows/windowNewPlayer/window/content/up/Input";

	/// <summary>
	/// Reads the text of the notification on the in-game UI root. The profile test compares it with
	/// the refusal messages for a blank name, an eleventh player and deleting the last player.
	/// </summary>
	static string Notification => Text("/iUI/root/notification/txt");

	/// <summary>
	/// Creates the first player, then goes through the menu, the mode window at its default
	/// difficulty, the map level el4level1, the skipped intro and a background click. The pause and
	/// link tests start from here, and the final assert stops them early if any step no longer
	/// reaches the level scene.
	/// </summary>
	void ToLevel() {
		FirstPlayer("Anna");
		Play("press /MenuController btnPlay", "wait 1", "press /UI_windows/windowMode Ok", "wait 2",
			"click /Map/back/ui/levels/el4level1", "wait 2", "press /IntroController btnSkip", "wait 10", "click /Level/Background", "wait 1");
		Assert.Equal(Scene.Level, SceneController.instance.currentScene);
	}

	[Fact]
	public void StartShowsLogoVideoThenMenuWithPlayerName() {
		// Checked before any wait: a fresh start is in the logo scene, and four seconds later it
		// is in the video scene. Creating the first player then leads to the main menu, with that
		// name on the profile button.
		Assert.Equal(Scene.Logo, SceneController.instance.currentScene);
		Play("wait 4");
		Assert.Equal(Scene.Video, SceneController.instance.currentScene);
		FirstPlayer("Anna");
		Assert.Equal(Scene.MainMenu, SceneController.instance.currentScene);
		Assert.Equal("Anna", Text("/MenuController/back/ui/btnProfile/UserName"));
	}

	[Fact]
	public void ProfilesAreCheckedSelectedDeletedAndKept() {
		// After ten seconds the new-player window is open. The typed text after the path is only a
		// space, and Ok must give the blank-name notification.
		Play("wait 10", "type " + NewName + "  ", "press /UI_windows/windowNewPlayer Ok");
		Assert.Equal("Please enter a name.", Notification);
		// Creates one player, then opens the profile list and adds the same name again. The count
		// stays 1, so a repeated name gives no second player.
		Play("type " + NewName + " Anna", "press /UI_windows/windowNewPlayer Ok", "wait 1", "press /MenuController btnProfile",
			"press /UI_windows/windowProfiles Add", "wait 1", "type " + NewName + " Anna", "press /UI_windows/windowNewPlayer Ok");
		Assert.Equal(1, Players.instance.UserCount);
		// Each pass confirms one name and presses Add to open the window for the next. With i from
		// 2 to 10 the list reaches 10, and the Add after P10 is the one that is refused and gives
		// the limit notification.
		for (int i = 2; i <= 10; i++)
			Play("type " + NewName + " P" + i, "press /UI_windows/windowNewPlayer Ok", "wait 1", "press /UI_windows/windowProfiles Add", "wait 1");
		Assert.Equal(10, Players.instance.UserCount);
		Assert.Equal("There can be no more than 10 players.", Notification);
		// List entry 1 is deleted nine times, each deletion confirmed in the are-you-sure window.
		// This takes the 10 players down to one, which is why the later order check lists only the
		// first player and the one added after.
		for (int i = 0; i < 9; i++)
			Play("click /UI_windows/windowProfiles/window/content/up/list/1", "press /UI_windows/windowProfiles Delete", "wait 1", "press /UI_windows/windowAreYouDel Ok", "wait 1");
		// With a single player left, Delete is refused and only a notification is shown.
		Play("press /UI_windows/windowProfiles Delete");
		Assert.Equal("The last player cannot be deleted.", Notification);
		Play("press /UI_windows/windowProfiles Add", "wait 1", "type " + NewName + " Bob", "press /UI_windows/windowNewPlayer Ok", "wait 1",
			"click /UI_windows/windowProfiles/window/content/up/list/1", "press /UI_windows/windowProfiles Select", "wait 1");
		Assert.Equal("Bob", Text("/MenuController/back/ui/btnProfile/UserName"));
		// After Restart the test checks that both players, in their order, and the selected player
		// have been kept.
		Restart();
		Play("wait 10");
		Assert.Equal(new[] { "Anna", "Bob" }, Players.instance.Users.ConvertAll(u => u.name));
		Assert.Equal("Bob", Text("/MenuController/back/ui/btnProfile/UserName"));
	}

	[Fact]
	public void OptionsOkSavesAndCancelRestores() {
		FirstPlayer("Anna");
		// Music volume and the intro setting are changed, then cancelled. Config must still hold
		// 75 and showIntro true, so Cancel puts the earlier values back instead of saving them.
		Play("press /MenuController btnOptions", "wait 1", "press /UI_windows/windowOptions setMusicVolume 30",
			"press /UI_windows/windowOptions setShowIntro false", "press /UI_windows/windowOptions Cancel", "wait 1");
		Assert.Equal(75, config.volMuz);
		Assert.True(config.showIntro);
		// This time sound volume and the custom cursor are changed and Ok is pressed. After
		// Restart, config reads 20, the custom cursor is on and the cursor arrow object is active,
		// so Ok kept them across the restart.
		Play("press /MenuController btnOptions", "wait 1", "press /UI_windows/windowOptions setSFXVolume 20",
			"press /UI_windows/windowOptions setCustomCursor true", "press /UI_windows/windowOptions Ok", "wait 1");
		Restart();
		Play("wait 10");
		Assert.Equal(20, config.volSnd);
		Assert.True(config.CustomCursor);
		Assert.True(Host.Find("/cursor/arrow").activeSelf);
	}

	[Fact]
	public void DifficultyIsChosenFirstAndSavedForThePlayer() {
		FirstPlayer("Anna");
		// With setSetHard chosen, Difficult reads 2 and Ok opens the map.
		Play("press /MenuController btnPlay", "wait 1", "press /UI_windows/windowMode setSetHard true", "press /UI_windows/windowMode Ok", "wait 2");
		Assert.Equal(2, iUI.instance.Difficult);
		Assert.Equal(Scene.Map, SceneController.instance.currentScene);
		// From the main menu the mode window is reached again through Options and GameMode.
		// Choosing easy and pressing Ok in both windows writes difficult 0 into players.xml in the
		// persistent folder.
		Play("press /Map btnBack", "wait 2", "press /MenuController btnOptions", "wait 1", "press /UI_windows/windowOptions GameMode", "wait 1",
			"press /UI_windows/windowMode setEasy true", "press /UI_windows/windowMode Ok", "wait 1", "press /UI_windows/windowOptions Ok", "wait 1");
		Assert.Contains("<difficult>0</difficult>", File.ReadAllText(Path.Combine(Persistent, "players.xml")));
	}

	[Fact]
	public void MapRefusesLockedLevelAndPlaysOpenOne() {
		FirstPlayer("Anna");
		Play("press /MenuController btnPlay", "wait 1", "press /UI_windows/windowMode Ok", "wait 2", "show /Map");
		// For a new player el4level2 has an active lock and el4level1 has none. Clicking the
		// locked level leaves the map as it is, while the open level sets LevelName and goes to
		// the intro.
		Assert.True(Host.Find("/Map/back/ui/levels/el4level2/lock").activeSelf);
		Assert.False(Host.Find("/Map/back/ui/levels/el4level1/lock").activeSelf);
		Play("click /Map/back/ui/levels/el4level2", "wait 2");
		Assert.Equal(Scene.Map, SceneController.instance.currentScene);
		Play("click /Map/back/ui/levels/el4level1", "wait 2");
		Assert.Equal("el4level1", GameController.instance.LevelName);
		Assert.Equal(Scene.Intro, SceneController.instance.currentScene);
	}

	[Fact]
	public void MapPlaysAnOpenTutorialLevelWithItsHint() {
		FirstPlayer("Anna");
		Play("press /MenuController btnPlay", "wait 1", "press /UI_windows/windowMode Ok", "wait 2");
		Assert.True(Host.Find("/Map/back/ui/levels/el4level2/lock").activeSelf);
		Assert.False(Host.Find("/Map/back/ui/levels/mslevel1/lock").activeSelf);
		// The tutorial level opens with a dialogue. Skip, a wait and a background click bring up
		// the first hint.
		Play("click /Map/back/ui/levels/mslevel1", "wait 5", "press /Dialogue Skip", "wait 6", "click /Level/Background", "wait 1");
		Assert.Equal("Click the worker house to build it. Workers live there.", Text("/iUI/root/Tutorial/root/window/text"));
	}

	// Clicks (a building, a /path, or wN to wait N s); Lnn_n checks that hint is on screen; the level is won at the end.
	[Theory]
	[InlineData("mslevel1", "L01_1 WorkerHouse[2] w7 L01_2 restree[2] restree[1] w6 L01_3 berrybush[1] berrybush[2] w10 L01_4 resalchemy w5 WorkerHouse[2] w7 L01_5 " +
		"w6 resalchemy w5 WorkerHouse[1] w23")]
	[InlineData("mslevel2", "tree[1] w10 L02_2 /Level/Background w1 L02_3 /Level/Background tree w12 WorkerHouse w22")]
	[InlineData("mslevel3", "L03_1 Main w7 L03_2 Field[1] Field[2] w5 L03_3 w7 L03_4 Field[1] w1 L03_5 Shoemaker w14 L03_6 Field[2] w2 Field[1] w6 Field[2] w6 " +
		"Shoemaker w4 Field[1] Field[2] w12 Field[1] Field[2] w22")]
	[InlineData("mslevel5", "w6 L05_1 flowerbed[1] w1 L05_2 flowerbed[2] Coffeemaker w8 L05_3 woodblock w1 L05_4 w25 Coffeemaker w6 flowerbed[1] w4 flowerbed[2] w4 " +
		"WorkerHouse[2] w7 WorkerHouse[3] w7 L05_5 rockmountain w13 L05_6 WorkerHouse[1] w8 L05_7 WorkerHouse[2] WorkerHouse[3] w20")]
	[InlineData("mslevel8", "L08_1 l08_papers w10 L08_2 /Level/Background bandit[2] w16 L06_3 bandit[2] w4 bandit[1] w16")]
	[InlineData("mslevel10", "L07_1 market w6 L07_2 market market w14")]
	public void TutorialLevelShowsEachHintInTurnThenIsWon(string level, string steps) {
		FirstPlayer("Anna");
		// Opens the given level from the map at the default difficulty.
		Play("press /MenuController btnPlay", "wait 1", "press /UI_windows/windowMode Ok", "wait 2", "click /Map/back/ui/levels/" + level, "wait 5");
		// Skip is pressed only while a dialogue is shown, so levels that open without one take the
		// same path.
		if (Dialogue.instance.IsShown()) Play("press /Dialogue Skip");
		Play("wait 6", "click /Level/Background", "wait 1");
		// Steps are split on single spaces, so no path inside a step string may contain a space.
		foreach (var c in steps.Split(' ')) {
			// A token is a hint check only when it is an uppercase L followed by a digit, so L08_1
			// is checked while l08_papers is clicked. The hint must be shown while gameEnd is
			// false, and its text must match Tutorial.<token> from the language file; the token is
			// the assert message.
			if (c[0] == 'L' && char.IsDigit(c[1])) {
				Assert.True(Tutorial.instance.isShown && !GameController.instance.gameEnd, c);
				Assert.Equal(LanguageManager_js.GetText("Tutorial." + c), Text("/iUI/root/Tutorial/root/window/text"));
			}
			else Play(Step(c));
		}
		// After the last wait of the step string the winner window must be open.
		Assert.Equal(WindowState.opened, windowWinner.instance.windowState);
	}

	[Fact]
	public void IntroShowsItsPageThenNextGoesToLoading() {
		FirstPlayer("Anna");
		Play("press /MenuController btnPlay", "wait 1", "press /UI_windows/windowMode Ok", "wait 2", "click /Map/back/ui/levels/el4level1", "wait 3");
		// The intro shows its first page. Next shows the second page and hides art child 2 of the
		// el4level1 clone, and a second Next goes on to the loading scene.
		Assert.StartsWith("Long ago", Text("/IntroController/back/ui/back/text"));
		Play("press /IntroController btnNext", "wait 3");
		Assert.StartsWith("Then the woods", Text("/IntroController/back/ui/back/text"));
		Assert.False(Host.Find("/IntroController/back/art/el4level1(Clone)/2").activeSelf);
		Play("press /IntroController btnNext", "wait 1");
		Assert.Equal(Scene.Loading, SceneController.instance.currentScene);
	}

	[Fact]
	public void PauseMenuPausesResumesAndExits() {
		ToLevel();
		// Losing application focus sets timeScale to 0 and regaining it sets 1. The in-game menu
		// sets gamePaused on its own, and Resume clears it.
		Play("press /iUI OnApplicationFocus false", "wait 1");
		Assert.Equal(0, Time.timeScale);
		Play("press /iUI OnApplicationFocus true", "wait 1");
		Assert.Equal(1, Time.timeScale);
		Play("press /iUI menuInGame", "wait 1");
		Assert.True(GameController.instance.gamePaused);
		Play("press /UI_windows/windowInGameMenu Resume", "wait 1");
		Assert.False(GameController.instance.gamePaused);
		Play("press /iUI menuInGame", "wait 1", "press /UI_windows/windowInGameMenu Exit", "wait 3");
		Assert.Equal(Scene.MainMenu, SceneController.instance.currentScene);
	}

	[Fact]
	public void MoreGamesAndSurveyOpenTheirLinks() {
		ToLevel();
		// With SurveyOpen set on MapController, choosing Map from the in-game menu leads to the
		// survey scene instead.
		Play("set /Map MapController SurveyOpen true", "press /iUI menuInGame", "wait 1", "press /UI_windows/windowInGameMenu Map", "wait 3");
		Assert.Equal(Scene.Survey, SceneController.instance.currentScene);
		// OpenURL opens the survey link, and game entry 1 with Ok opens that game's link.
		// OpenedUrls must hold both in that order, and the scene must end at the main menu.
		Play("press /SurveyController OpenURL", "wait 2", "press /MenuController btnMoreGames", "wait 1",
			"click /MoreGamesController/back/games/1", "wait 1", "press /UI_windows/windowMoreGames Ok");
		Assert.Equal(new[] { "https://example.com/survey", "https://example.com/games/2" }, Host.OpenedUrls);
		Assert.Equal(Scene.MainMenu, SceneController.instance.currentScene);
	}

	[Fact]
	public void CreditsThenQuitAfterConfirmation() {
		FirstPlayer("Anna");
		Play("press /MenuController btnOptions", "wait 1", "press /UI_windows/windowOptions Credits", "wait 1");
		Assert.Equal(WindowState.opened, windowCredits.instance.windowState);
		// The first Exit is cancelled, so Quitted stays false; only the confirmed second Exit sets
		// it.
		Play("press /UI_windows/windowCredits Ok", "wait 1", "press /UI_windows/windowOptions Ok", "wait 1", "press /MenuController btnExit", "wait 1",
			"press /UI_windows/windowAreYou Cancel", "wait 1");
		Assert.False(Host.Quitted);
		Play("press /MenuController btnExit", "wait 1", "press /UI_windows/windowAreYou Ok");
		Assert.True(Host.Quitted);
	}
}
