// Test base: starts the engine on Assets/ with a fresh persistent-data folder, goes through the game's start as
// the player program does, and plays typed commands through the player's own interpreter.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine.UI;
using UnityHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable {
	protected readonly string Persistent;

	protected GameTest() {
		Persistent = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Persistent);
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Persistent);
		Start();
	}

	void Start() {
		Host.Start(Assets());
		Host.Frames(2);
	}

	// The Assets folder beside the tests, wherever they were built.
	static string Assets([CallerFilePath] string file = "") => Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "../../Assets"));

	// Quits and starts the game again on the same player data.
	protected void Restart() {
		Host.Reset();
		Start();
	}

	// The first launch: logo and video pass, then a new player of that name.
	protected void FirstPlayer(string name) =>
		Play("wait 10", "type /UI_windows/windowNewPlayer/window/content/up/Input " + name, "press /UI_windows/windowNewPlayer Ok", "wait 1");

	// A level started as the map starts one: its name in the inspector field, then the loading screen.
	protected void StartLevel(string level) => Play("set /GameController GameController LevelName " + level, "press /SceneController SetScene Loading");

	// ... then loaded, and started by the first click.
	protected void PlayLevel(string level) {
		StartLevel(level);
		Play("wait 5", "click /Level/Background");
	}

	// The click box of a building's skin, where a player clicks it.
	protected static string Box(string building, string skin = "prototype") => "/Level/Buildings/" + building + "/_skins/" + skin + "/_colliders/c0";
	protected static string ClickOn(string building, string skin = "prototype") => "click " + Box(building, skin);

	// A step of a played line: wN waits N s, a /path is clicked, anything else is a building clicked on its box.
	protected static string Step(string c) => c[0] == 'w' && char.IsDigit(c[1]) ? "wait " + c.Substring(1) : c[0] == '/' ? "click " + c : ClickOn(c);

	protected static string Text(string path) => ((Text)Host.Find(path).GetComponent(typeof(Text))).text;

	protected void Play(params string[] lines) {
		foreach(var line in lines) Program.Run(line);
	}

	public void Dispose() {
		Host.Reset();
		Directory.Delete(Persistent, true);
	}
}
