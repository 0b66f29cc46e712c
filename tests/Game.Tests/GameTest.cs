// Test base: starts the engine on Assets/ with a fresh persistent-data folder, goes through the game's start as
// the player program does, and plays typed commands through the player's own interpreter.
using System;
using System.IO;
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
		Host.Start();
		Host.Frames(2);
	}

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
