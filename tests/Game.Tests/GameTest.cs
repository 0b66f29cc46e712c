// Test base: starts the engine on Assets/ with a fresh persistent-data folder, goes through the game's start as
// the player program does, and plays typed commands through the player's own interpreter.
using System;
using System.IO;
using System.Runtime.CompilerServices;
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

	protected void Play(params string[] lines) {
		foreach(var line in lines) Program.Run(line);
	}

	public void Dispose() {
		Host.Reset();
		Directory.Delete(Persistent, true);
	}
}
