// Texts from the language file, dialogues, tutorial hints with the briefing and help pages, music and sounds.
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;

public class TextsSoundTests : GameTest {
	/// <summary>
	/// IsPlaying returns a number, and only 1 counts as playing.
	/// </summary>
	static bool Playing(string sound) => SoundManager.instance.IsPlaying(sound) == 1;

	// The map loads LevelName, an inspector field, through the loading screen; the tutorial's levels are named mslevel<N>.
	void Load(string level, float seconds) {
		// Waits one second before StartLevel, then the given number of seconds for loading. The
		// seconds go into the wait step as text, which lets a fraction such as 1.5 be used.
		Play("wait 1");
		StartLevel(level);
		Play("wait " + seconds);
	}

	[Fact]
	public void DialogueGoesToNextPhraseAndSpeechAndSkips() {
		// Four seconds after mslevel1 loads, the dialogue shows its first phrase as two lines
		// joined by Environment.NewLine. Next moves to the following phrase, and Skip hides the
		// dialogue and marks speech L01_2 as asked.
		Load("mslevel1", 4);
		Assert.Equal("Welcome to the valley!" + System.Environment.NewLine + "The people here need new homes.", Text("/Dialogue/root/frame/text"));
		Play("press /Dialogue Next");
		Assert.Equal("Let us start with a house for the workers.", Text("/Dialogue/root/frame/text"));
		Play("press /Dialogue Skip", "wait 1");
		Assert.False(Dialogue.instance.IsShown());
		Assert.True(Dialogue.instance.Speeches.Find(s => s.speech == "L01_2").asked);
	}

	[Fact]
	public void TutorialHintCanBeTurnedOffBriefingAndHelpShow() {
		Load("mslevel1", 4);
		Play("press /Dialogue Skip", "wait 6", "click /Level/Background", "wait 1");
		Assert.True(Tutorial.instance.isShown);
		Assert.Equal("Click the worker house to build it. Workers live there.", Text("/iUI/root/Tutorial/root/window/text"));
		Assert.Equal("Click to continue.", Text("/iUI/root/Tutorial/root/window/click"));
		// DontShowAgain first opens a confirmation window; only its Ok sets dontShowAgain and
		// hides the hint.
		Play("press /Tutorial DontShowAgain", "wait 1");
		Assert.Equal(WindowState.opened, windowAreYouTutorial.instance.windowState);
		Play("press /UI_windows/windowAreYouTutorial Ok", "wait 1");
		Assert.True(Tutorial.instance.dontShowAgain);
		Assert.False(Tutorial.instance.isShown);
		Play("press /UI_windows/windowBriffing Show", "wait 1");
		Assert.Equal("Build a worker house, then clear the trees and gather berries.", Text("/UI_windows/windowBriffing/window/content/up/brif_text"));
		Assert.Equal("Build the worker house", Text("/UI_windows/windowBriffing/window/content/up/frame/0/0"));
		// Help opens on page 1, and Right moves to page 2 of 4. The counter then reads 2/4, p2 is
		// active and p1 is hidden.
		Play("press /UI_windows/windowBriffing Ok", "press /UI_windows/windowHelp Show", "press /UI_windows/windowHelp Right", "wait 1");
		Assert.Equal("2/4", ((tk2dTextMesh)Host.Find("/UI_windows/windowHelp/window/footer/count/text").GetComponent(typeof(tk2dTextMesh))).text);
		Assert.True(Host.Find("/UI_windows/windowHelp/window/content/p2").activeSelf);
		Assert.False(Host.Find("/UI_windows/windowHelp/window/content/p1").activeSelf);
	}

	[Fact]
	public void TextsComeFromTheLanguageFileAndUnknownKeysShowBadKey() {
		Assert.Equal(new Vector3(0, 12, 0), Host.Find("/MenuController/back/art/logo").transform.localPosition);
		Load("el4level30", 1.5f);
		// The loading screen's hint starts with "Hint: ". Once the level runs, the briefing and
		// the task bar show the level's texts, and the task clones are reached by index [1] and
		// [2]. Task.el4level30.3 has no entry, so GetText returns BAD KEY.
		Assert.StartsWith("Hint: ", Text("/LoadingController/back/ui/hint"));
		Play("wait 5", "press /UI_windows/windowBriffing Show", "wait 1");
		Assert.Equal("Level 30", Text("/UI_windows/windowBriffing/window/content/up/Text"));
		Assert.Equal("The Quiet Meadow", Text("/UI_windows/windowBriffing/window/content/up/Name"));
		Assert.Equal("Build the worker house", Text("/iUI/root/upperPanel/panel/tasksBar/tasks/prefabTask(Clone)[1]"));
		Assert.Equal("Upgrade the worker house", Text("/iUI/root/upperPanel/panel/tasksBar/tasks/prefabTask(Clone)[2]"));
		Assert.Equal("BAD KEY", LanguageManager_js.GetText("Task.el4level30.3"));
	}

	[Fact]
	public void MenuAndLevelMusicPlayAndStopAtTheOptionsVolume() {
		Play("wait 10");
		Assert.True(Playing("main_menu_theme"));
		Play("press /UI_windows/windowOptions setMusicVolume 40");
		// A music volume of 40 in options gives a source volume of 0.4, compared to three
		// decimals.
		Assert.Equal(0.4f, SoundManager.instance.getSound("main_menu_theme").source.volume, 3);
		Load("el4level30", 8);
		// Loading a level stops the menu theme and plays levelMusic, whose name starts with
		// el4_music, together with forest_ambient at the same volume. Setting the MainMenu scene
		// stops both and plays the menu theme again.
		Assert.False(Playing("main_menu_theme"));
		string music = CallSound.instance.levelMusic;
		Assert.StartsWith("el4_music", music);
		Assert.True(Playing(music) && Playing("forest_ambient"));
		Assert.Equal(0.4f, SoundManager.instance.getSound(music).source.volume, 3);
		Play("press /SceneController SetScene MainMenu", "wait 3");
		Assert.False(Playing(music) || Playing("forest_ambient"));
		Assert.True(Playing("main_menu_theme"));
	}
}
