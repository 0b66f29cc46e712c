// Achievements, extras, shop and the level editor (issue 9), played through the start like the player program.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;

/// <summary>
/// Each test starts a fresh player with FirstPlayer and drives the game through Play. Each Play
/// string begins with an action (wait, press, click, set, key, drag, type) followed by a scene
/// path. Results are read from the game's singletons and from objects found by path.
/// </summary>
public class ExtrasTests : GameTest {
	const string Extras = "/UI_windows/windowExtras/window/content/up/";
	const string Shop = "/ShopController/back/ui/frame/";

	/// <summary>
	/// Gives the alpha of decoration i's SpriteRenderer colour. The shop test expects 1 while the
	/// matching item is bought and 0 when it is not.
	/// </summary>
	static float Decoration(int i) => ((SpriteRenderer)Host.Find("/ShopController/back/decorations/" + i).GetComponent(typeof(SpriteRenderer))).color.a;
	/// <summary>
	/// Gives the colour of achievement a's icon in the achievements list. White is taken as earned
	/// and any other colour as not earned.
	/// </summary>
	static Color Icon(int a) => ((Image)Host.Find("/UI_windows/windowAchivments/window/content/List/ScrollPanel/a" + a + "/window/open/img").GetComponent(typeof(Image))).color;

	[Fact]
	public void ManagerEarnedInLevelShownAndKept() {
		FirstPlayer("Anna");
		PlayLevel("el4level25");
		Play("wait 17", "press /SceneController SetScene MainMenu", "wait 2", "press /MenuController btnAchivments", "wait 1");
		Assert.Equal(Color.white, Icon(20));
		Assert.NotEqual(Color.white, Icon(7));
		Restart();
		Play("wait 10", "press /MenuController btnAchivments", "wait 1");
		Assert.Equal(Color.white, Icon(20));
	}

	[Fact]
	public void GalleryViewSaveSetGuideAndCollectables() {
		// Saved pictures go to HOME's Documents folder, so HOME points into Persistent for this
		// test. It is put back in finally, even when an assertion fails.
		string home = Path.Combine(Persistent, "home");
		Directory.CreateDirectory(Path.Combine(home, "Documents"));
		string old = Environment.GetEnvironmentVariable("HOME");
		Environment.SetEnvironmentVariable("HOME", home);
		try {
			FirstPlayer("Anna");
			Play("press /MenuController btnCE", "wait 1", "click " + Extras + "buttons/ui/wallpaper", "click " + Extras + "content/wallpaper/root/wp3");
			Assert.NotNull(Host.Find("/UI_windows/windowExtras/window/big/wp"));
			// Saves the open wallpaper and sets it, closes its big view by clicking it, then saves
			// concept art ca2 from its own page.
			Play("press /UI_windows/windowExtras caSave_wp", "press /UI_windows/windowExtras wpSet", "click /UI_windows/windowExtras/window/big/wp",
				"click " + Extras + "buttons/ui/conceptart", "click " + Extras + "content/conceptart/root/ca2", "press /UI_windows/windowExtras caSave");
			// The saved file name carries the picture's number: wp3 gives Wallpaper_3 and ca2
			// gives ConceptArt_2.
			Assert.True(File.Exists(Path.Combine(home, "Documents/Elven_Legend_5_Wallpaper_3.jpg")));
			Assert.True(File.Exists(Path.Combine(home, "Documents/Elven_Legend_5_ConceptArt_2.jpg")));
			Assert.EndsWith("wallpaper.bmp", Wallpaper.LastPath);
			Play("click " + Extras + "buttons/ui/guide", "click " + Extras + "buttons/guideButtons/25");
			Assert.StartsWith("Level 25:", Text(Extras + "content/guide/content/txt"));
			Play("click " + Extras + "buttons/guideButtons/0");
		} finally { Environment.SetEnvironmentVariable("HOME", old); }
		Play("press /UI_windows/windowExtras Ok", "wait 1");
		PlayLevel("el4level25");
		Play(ClickOn("CEBook"), "wait 2");
		// Collectable flags are zero-based, so level 25's book sets index 24. The panel then
		// counts 1 of 60.
		Assert.True(CEController.instance.CollectObjects[24]);
		Assert.Equal("You have found 1/60 collectables.", Text("/iUI/root/ceItems/prefabCeItemsPanel(Clone)/Header/Desc"));
		// Opened in the level, the guide shows that level's page without the general page's picture.
		Play("press /UI_windows/windowExtras Show", "wait 1");
		Assert.Null(Host.Find(Extras + "content/guide/content/i/img"));
	}

	[Fact]
	public void MorphAndBookPickedUpShownInTheirPagesSecretItemGiven() {
		FirstPlayer("Anna");
		PlayLevel("el4level25");
		// The morph picked up in level 25 sets MorphObjects at the same index 24 that the book
		// sets for collectables.
		Play("wait 1", ClickOn("CEMorph"), ClickOn("CEBook"), "wait 2");
		Assert.True(CEController.instance.MorphObjects[24]);
		Play(ClickOn("Gold", "chest"), "wait 12");
		Assert.Equal(WindowState.opened, windowSecretItem.instance.windowState);
		Assert.NotNull(((Image)Host.Find("/UI_windows/windowSecretItem/window/content/up/img").GetComponent(typeof(Image))).sprite);
		Play("press /UI_windows/windowSecretItem Ok", "press /SceneController SetScene MainMenu", "wait 2", "press /MenuController btnCE", "wait 1",
			"click " + Extras + "buttons/ui/morph", "click " + Extras + "buttons/ui/collectables");
		Assert.False(Host.Find(Extras + "content/morph/mask/root/5/5").transform.GetChild(0).gameObject.activeSelf);
		Assert.Equal("1/10", Text(Extras + "content/collectables/mask/root/3/0"));
	}

	// Wins el4level25 (its commands first), back to the map and the menu; the win window's total.
	string Win(params string[] commands) {
		// The difficulty is set before PlayLevel so the level starts with it.
		Play("set /iUI iUI Difficult 1");
		PlayLevel("el4level25");
		Play("wait 1");
		Play(commands);
		Play("wait 12");
		string total = Text("/UI_windows/windowWinner/window/content/up/TotalScores/0");
		Play("press /UI_windows/windowWinner Ok", "wait 3", "press /Map btnBack", "wait 3");
		return total;
	}

	[Fact]
	public void RecordsListTwoWinnersBestFirst() {
		FirstPlayer("Anna");
		// Anna wins with restree alone. Bob's run below also opens the Gold chest and dismisses
		// the secret item window first, so the two runs differ.
		string anna = Win(ClickOn("restree"), "wait 12");
		Play("press /MenuController btnProfile", "press /UI_windows/windowProfiles Add", "wait 1", "type /UI_windows/windowNewPlayer/window/content/up/Input Bob",
			"press /UI_windows/windowNewPlayer Ok", "wait 1", "click /UI_windows/windowProfiles/window/content/up/list/1", "press /UI_windows/windowProfiles Select", "wait 1");
		string bob = Win(ClickOn("Gold", "chest"), "wait 12", "press /UI_windows/windowSecretItem Ok", "wait 1", ClickOn("restree"), "wait 12");
		Play("press /MenuController btnRecords", "wait 1");
		const string Row = "/UI_windows/windowTableOfRecords/window/content/up/UserList/userScore(Clone)";
		var rows = new[] { (Text(Row + "[1]/name"), Text(Row + "[1]/score")), (Text(Row + "[2]/name"), Text(Row + "[2]/score")) };
		// The expected order is built from the two totals, best first, so the test holds whoever
		// scores more. The tuples compare both name and score.
		var expected = new[] { ("Anna", anna), ("Bob", bob) }.OrderByDescending(r => int.Parse(r.Item2)).ToArray();
		Assert.Equal(expected, rows);
	}

	[Fact]
	public void BackgroundWithRoadCheatKeysFastPlayAndAchievementEditor() {
		// GetTexturePath writes the level background into streaming assets, and finally deletes it
		// so no later run finds it.
		string bg = Path.Combine(Application.streamingAssetsPath, "Backgrounds/bg/bg25.jpg");
		try {
			FirstPlayer("Anna");
			Play("set /GameModes GameModes Cheater true", "set /iUI iUI Difficult 1");
			PlayLevel("el4level25");
			Play("press /GameController GetTexturePath", "wait 1");
			Assert.True(File.Exists(bg));
		} finally { File.Delete(bg); }
		// Cheat mode was set above. Only the keys' combined effect is checked: 109 of resource 0,
		// 10 money and time running three times as fast.
		Play("wait 17", "key F11", "key F1", "key LeftShift+F1", "key F7", "key KeypadPlus");
		Assert.Equal(109, iUI.instance.Resources[0]);
		Assert.Equal(10, ShopController.instance.money);
		Assert.Equal(3f, Time.timeScale);
		// Ctrl+F3 followed by 12 s ends the level in a three-star win. The achievement editor's
		// windowEditor then gives a Manager score of 1.
		Play("key LeftControl+F3", "wait 12", "press /AchievementEditor windowEditor");
		Assert.Equal(3, windowWinner.instance.stars);
		Assert.Equal(1, Achievements.instance.Score.Manager);
	}

	[Fact]
	public void ShopBuysRefusesSellsAndKeeps() {
		FirstPlayer("Anna");
		// With 600 money, buying item 0 leaves 40, so the item costs 560.
		Play("set /ShopController ShopController money 600", "press /MenuController btnShop", "wait 2",
			"click " + Shop + "mask/buttons/0", "click " + Shop + "select/0", "wait 1");
		Assert.Equal(40, ShopController.instance.money);
		// Item 5 is refused with only 40 left: money stays at 40 and builded[11] stays false.
		Play("click " + Shop + "mask/buttons/5", "click " + Shop + "select/1", "wait 1");
		Assert.Equal(40, ShopController.instance.money);
		Assert.False(ShopController.instance.builded[11]);
		Play("press /ShopController btnBack", "wait 2");
		// After Restart the purchase holds: builded[0] is set and only decoration 0 is shown.
		Restart();
		Play("wait 10", "press /MenuController btnShop", "wait 2");
		Assert.True(ShopController.instance.builded[0]);
		Assert.Equal((1f, 0f), (Decoration(0), Decoration(1)));
		// Choosing option 0 on the bought item sells it back for the full 560 and hides its
		// decoration.
		Play("click " + Shop + "mask/buttons/0", "click " + Shop + "select/0", "wait 1");
		Assert.Equal(600, ShopController.instance.money);
		Assert.Equal(0f, Decoration(0));
	}

	[Fact]
	public void EditorDragsSavesAndLoadsBack() {
		// The editor's saves overwrite these streaming assets files, so their text is read first
		// and written back in finally. configs.txt is deleted there as well.
		string level = Path.Combine(Application.streamingAssetsPath, "Levels/el4level25.xml"), config = Path.Combine(Application.streamingAssetsPath, "Configs/CEBook.xml");
		string levelText = File.ReadAllText(level), configText = File.ReadAllText(config), txt = Path.Combine(Application.streamingAssetsPath, "configs.txt"), shot = Path.Combine(Persistent, "shot.jpg");
		string tree = Path.Combine(Application.streamingAssetsPath, "Configs/restree.xml"), treeText = File.ReadAllText(tree);
		try {
			FirstPlayer("Anna");
			Play("set /GameModes GameModes EditorDisabled false");
			PlayLevel("el4level25");
			// restree is dragged by 0,30 and CEMorph by 50,0. The level, the CEBook config,
			// configs.txt and a screenshot are then saved.
			Play("key F12", "drag " + Box("restree") + " 0 30", "drag " + Box("CEMorph") + " 50 0",
				"set /EditorController EditorController TexturePath false", "press /XmlController LevelSave", "press /EditorController SaveBuildingConfig /Level/Buildings/CEBook", "press /EditorController CreateTxt",
				"press /lines TakeScreenshot " + shot, "wait 1", "key F12");
			Assert.Contains("name=\"restree\" level=\"0\" point=\"2\" distance=\"70\" angle=\"0\"", File.ReadAllText(level));
			Assert.Contains("name=\"CEMorph\" level=\"0\" x=\"450\" y=\"300\"", File.ReadAllText(level));
			Assert.Contains("CEBook_level0 = ", File.ReadAllText(txt));
			Assert.True(File.Exists(shot));
			// Reloading reads the saved XML back: restree's Distance is 70, and TexturePath keeps
			// the false value set before saving.
			PlayLevel("el4level25");
			Assert.Equal(70, ((BuildingComponent)Host.Find("/Level/Buildings/restree").GetComponent(typeof(BuildingComponent))).Distance);
			Assert.False(EditorController.instance.TexturePath);
			// Saving restree's config from level 33 must store a level-0 drop of 3 in slot 2.
			PlayLevel("el4level33");
			Play("press /EditorController SaveBuildingConfig /Level/Buildings/restree");
			Assert.Equal(new[] { 0, 0, 3, 0, 0, 0 }, XmlController.instance.LoadBuildingConfig("restree").LevelParams[0].Drop);
		} finally { File.WriteAllText(level, levelText); File.WriteAllText(config, configText); File.WriteAllText(tree, treeText); File.Delete(txt); }
	}
}
