/*
 * Each test loads a level through Load, which waits 3 s, sets the difficulty and calls StartLevel,
 * then drives it with Play commands and checks the state held by the game's singletons and
 * windows. Buildings are looked up by name through B, which gives null once a building is gone, so
 * null is read as removed. Most tests wait 8 s and then click /Level/Background before acting,
 * because that click dismisses ClickToStart and starts the level timer, as the first test shows.
 */
using System.Linq;
using UnityEngine;
using UnityHost;
using Xunit;

// Level flow (jobs 8, 16-21): levels el4level4-8, 10, 40 loaded as the map does, then played with clicks.
public class LevelFlowTests : GameTest {
	/// <summary>
	/// The difficulty must be set before StartLevel so the level is built with it. It is 1 unless a
	/// test passes another value.
	/// </summary>
	void Load(string level, int difficulty = 1) {
		Play("wait 3", "set /iUI iUI Difficult " + difficulty);
		StartLevel(level);
	}

	/// <summary>
	/// Gives the first building with exactly this name, or null when none is left.
	/// </summary>
	static BuildingComponent B(string name) => BuildingsController.instance.Buildings.FirstOrDefault(b => b.name == name);
	static bool Shown(string path) => GameObject.Find(path) != null;

	[Fact]
	public void OpeningCinemaThenClickToStartThenTimer() {
		Load("el4level4");
		int frames = 0;
		while (!CinemaController.instance.IsPlaying && frames++ < 300) Host.Frames(1);
		Assert.True(CinemaController.instance.IsPlaying);
		Assert.True(GameController.instance.gamePaused);
		Play("wait 4");
		Assert.True(CinemaController.instance.IsPlaying);// held by its dialogue
		Play("press /Dialogue Next", "wait 1");
		Assert.False(CinemaController.instance.IsPlaying);
		Assert.Equal(new Vector3(0, 0, 0), Camera.main.transform.position);// back home from (200,100)
		Assert.Equal(1f, ((tk2dCamera)Camera.main.GetComponent(typeof(tk2dCamera))).ZoomFactor);
		Assert.Equal(5, B("actor").ConnectedPoint.Index);
		Assert.True(Shown("/ui_helper/ClickToStart"));
		// The click dismisses ClickToStart and starts the timer. After 3 s the timer must read 3,
		// give or take half a second.
		Play("click /Level/Background", "wait 3");
		Assert.False(Shown("/ui_helper/ClickToStart"));
		Assert.InRange(TimerController.instance.TimeCurrent, 2.5f, 3.5f);
	}

	[Fact]
	public void TasksTickedOffWinWindowNextLevelOpen() {
		Load("el4level4");
		Play("wait 8", "press /Dialogue Next", "wait 1", "click /Level/Background", ClickOn("L04BigRock"));
		Assert.Equal(ReachableType.nopath, GameController.instance.reachableType);
		// With the river bed cleared, the rock that gave nopath becomes reachable and is removed,
		// and the level's water animator gets its water flag.
		Play(ClickOn("L04_river_bett"), "wait 8", ClickOn("L04BigRock"), "wait 6");
		Assert.Null(B("L04BigRock"));
		Assert.True(GameObject.Find("/LayerMapController/el4level4/water").GetComponent<Animator>().bools["water"]);
		Play("wait 10");
		// Ten more seconds bring the win window with 3 stars and 200 points. The map then stores
		// those stars and the shown total for level 4 and unlocks level 5.
		Assert.Equal(WindowState.opened, windowWinner.instance.windowState);
		Assert.Equal(3, windowWinner.instance.stars);
		Assert.Equal(200, ScoreController.instance.Score);
		Play("wait 3");
		var total = GameObject.Find("/UI_windows/windowWinner/window/content/up/TotalScores").transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text;
		var l = MapController.instance.Locations;
		Assert.Equal(3, l.First(x => x.name == "el4level4").stars);
		Assert.Equal(total, l.First(x => x.name == "el4level4").score.ToString());
		Assert.False(l.First(x => x.name == "el4level5").locked);
		// The map: 40 main levels, 10 bonus levels after them, then the tutorial levels; one win completes no group of ten and not the bonus group.
		Assert.Equal(new[] { "el4level9", "el4level10" }, l.Skip(8).Take(2).Select(x => x.name));
		// Indexes are zero-based: 39 is the last main level, 40 to 49 are the bonus levels and 50
		// is the first tutorial level.
		Assert.Equal(new[] { "el4level40", "el4celevel1", "el4celevel10", "mslevel1" }, new[] { 39, 40, 49, 50 }.Select(i => l[i].name));
		var sc = Achievements.instance.Score;
		Assert.Equal(new[] { 0, 0, 0, 0, 0 }, new[] { sc.Level1, sc.Level2, sc.Level3, sc.Level4, sc.Joke });
	}

	[Fact]
	public void WinWindowFollowsTheCrystalWindowItsSpeechOpens() {
		Load("el4level8");
		// The worker house's speech opens the crystal window first, and the win window stays
		// closed until that window's Ok is pressed.
		Play("wait 8", "click /Level/Background", ClickOn("WorkerHouse[1]"), "wait 15", "press /Dialogue Next", "wait 10");
		Assert.Equal(WindowState.opened, windowCrystall.instance.windowState);
		Assert.Equal(WindowState.closed, windowWinner.instance.windowState);
		Play("press /UI_windows/windowCrystall Ok", "wait 6");
		Assert.Equal(WindowState.opened, windowWinner.instance.windowState);
	}

	[Fact]
	public void TimeRunsOutLoseWindowContinueRestart() {
		Load("el4level4");
		// Sixty-one seconds after the start outlast the level's time, which opens the lose window
		// and ends the game.
		Play("wait 8", "press /Dialogue Next", "wait 1", "click /Level/Background", "wait 61");
		Assert.Equal(WindowState.opened, windowLooser.instance.windowState);
		Assert.True(GameController.instance.gameEnd);
		// Continue closes the lose window and lets play go on, so the river bed can still be
		// cleared afterwards.
		Play("press /UI_windows/windowLooser ContinueGame", "wait 2");
		Assert.NotEqual(WindowState.opened, windowLooser.instance.windowState);
		Assert.True(TimerController.instance.GameContinue);
		Play(ClickOn("L04_river_bett"), "wait 8");
		Assert.Null(B("L04_river_bett"));
		// Restart rebuilds the level: the river bed is back, the continue flag is cleared and
		// ClickToStart shows again.
		Play("press /UI_windows/windowLooser Restart", "wait 8", "press /Dialogue Next", "wait 1");
		Assert.NotNull(B("L04_river_bett"));
		Assert.False(TimerController.instance.GameContinue);
		Assert.True(Shown("/ui_helper/ClickToStart"));
	}

	[Fact]
	public void BonusChargedAndActivated() {
		Load("el4level6");
		// After 16 s of work the Coffeemaker reaches level 2. Clicking both buildings again then
		// switches on speedup_x4 and haste, and 11 s later speedup_x4 is over.
		Play("wait 8", "click /Level/Background", ClickOn("Coffeemaker"), ClickOn("Shoemaker"), "wait 16");
		Assert.Equal(2, B("Coffeemaker").Level);
		Play(ClickOn("Coffeemaker"), ClickOn("Shoemaker"));
		Assert.True(BonusController.instance.IsActiveBonus(BonusType.speedup_x4));
		Assert.True(BonusController.instance.IsActiveBonus(BonusType.haste));
		Play("wait 11");
		Assert.False(BonusController.instance.IsActiveBonus(BonusType.speedup_x4));
		Assert.Equal(1, B("Shoemaker").Level);
	}

	[Fact]
	public void FireBreaksOutAndIsPutOut() {
		Load("el4level6");
		Play("wait 8", "click /Level/Background", "wait 3");
		// Three seconds after the start tyll is on fire, with a cost of 20 in resources 3 and 5.
		// Clicking it puts the fire out.
		var t = B("tyll");
		Assert.True(t.Fire);
		Assert.Equal(new[] { 0, 0, 0, 20, 0, 20 }, t.Cost);
		Play(ClickOn("tyll"), "wait 12");
		Assert.False(t.Fire);
		Assert.Equal(0, iUI.instance.Resources[3]);
	}

	[Fact]
	public void SpecialUnitsWorkFromTheirHomes() {
		Load("el4level5");
		Play("wait 8", "click /Level/Background");
		// Each of these must be workable, meaning a click on it gives the working reachable type.
		foreach (var b in new[] { "bandit", "ill_master", "monster", "tyll", "TillianL1", "L12_placeForAerin", "Bank" }) {
			Play(ClickOn(b));
			Assert.Equal(ReachableType.working, GameController.instance.reachableType);
		}
		Play("wait 10");
		Assert.Null(B("bandit"));
		Assert.Null(B("monster"));
		foreach (var b in new[] { "ill_master", "tyll", "TillianL1", "L12_placeForAerin", "Crowd" }) Assert.Equal(1, B(b).Level);
		// Single also checks that the bank holds exactly one unit.
		Assert.IsType<Taxman>(UnitsController.instance.Units(B("Bank")).Single());
		// The level's cinemas set the Aerin place talking: first while its Aerin is away at work, then once it is home.
		Play(ClickOn("Main"), "wait 8");
		Assert.Contains("Talk", UnitsController.instance.Units(B("AerinPlace")).Single().animator.played);
	}

	// Clicks (a name, a /path, or wN to wait N s), then checks: name=level, name=- (removed), name-or-/path:animation played.
	[Theory]
	[InlineData("el4level7", "catbox catbox_blue catbox_green catbox_red Mouse Mouse_blue Mouse_grey Mouse_red GhostDog Mechanism Foodbush /Level/Buildings/Gold/_skins/leaf/_colliders/c0 Arch w60",
		"catbox:catbox catbox_red=1 Mouse=- Mouse_blue=- Mouse_grey=- Mouse_red=- GhostDog:Glows Jester=- Foodbush=- Gold=- Arch=1")]
	[InlineData("el4level8", "L08_BrokenTower L09_tornBush BigBridge w12 tavern theatre Pump w12 Sluice L34_trient L08_BrokenTower w12 Sluice w12 Sluice w12 Sluice w12",
		"L08_BrokenTower=2 L09_tornBush:branch_anim BigBridge=1 Pump=1 Sluice=4 Sluice:shest L34_trient:Stand_UP scout:Walk green_man:Walk")]
	[InlineData("el4level10", "L10_dam L10_zeppelin w8 L10_zeppelin w8 L10_zeppelin w8", "L10_dam=1 L10_zeppelin:dirigible")]
	[InlineData("el4level40", "L40_stranger w14 L40_dragon w10", "L40_stranger=- L40_dragon=- /LayerMapController/el4level40/dragon_parent:dragon_death")]
	[InlineData("el4level5", "L05_oldman w8", "L05_oldman:Getup")]
	[InlineData("el4level35", "Jammed_Mechanism Broken_gear1 Broken_gear2 w12 Broken_gear3 L35_dam L35_pit_for_blast w12 L35_pit_for_blast w12",
		"Jammed_Mechanism=- L35_dam=1 L35_pit_for_blast=2 /LayerMapController/el4level35/gear_anim3_broken_Object/gear_anim3_broken:gear_anim3")]
	[InlineData("el4level6", "L06_flowerbed w8 L06_flowerbed w8 L06_kotel w8 L06_kotel w30", "L06_flowerbed:level2 L06_kotel=2 hayStack=1 hayStack:Sit")]
	public void LevelObjectsDoTheirPart(string level, string clicks, string checks) {
		Load(level);
		Play("wait 8", "click /Level/Background");
		// Tokens are split on single spaces, so a clicked name or path cannot contain a space.
		foreach (var c in clicks.Split(' ')) Play(Step(c));
		foreach (var c in checks.Split(' ')) {
			// '=' is tested first, so 'catbox_red=1' checks a level and 'Mouse=-' checks a
			// removal. 'GhostDog:Glows' or a /path:animation token goes to the animator search
			// instead.
			var p = c.Split('=', ':');
			// The check string is passed as the assertion message, so a failure names its own
			// token.
			if (c.Contains('=')) Assert.True(p[1] == "-" ? B(p[0]) == null : B(p[0]).Level == int.Parse(p[1]), c);
			else {
				var go = p[0][0] == '/' ? GameObject.Find(p[0]) : B(p[0]).gameObject;
				// The search includes inactive children. It passes when any Animator under the
				// object has played the named animation.
				Assert.True(go.GetComponentsInChildren(typeof(Animator), true).Cast<Animator>().Any(a => a.played.Contains(p[1])), c);
			}
		}
		if (level == "el4level7") Assert.Equal(50, ShopController.instance.money);// the chest under leaves (_skins/leaf shown) gives 50
	}
}
