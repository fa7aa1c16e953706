using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays a game of its own on the example's scene, with its own saved progress, through
/// the example's commands.
/// </summary>
public abstract class Player : IDisposable {
	protected readonly string prefs = Path.GetTempFileName();
	protected GameManager game;

	protected Player() {
		Environment.SetEnvironmentVariable("PLAYERPREFS", prefs);
		start();
	}

	public void Dispose() {
		File.Delete(prefs);
	}

	protected void start() {
		Host.reset();
		game = Scene.build();
		Host.frame(Program.frameTime);
	}

	protected void run(params string[] lines) {
		foreach (string line in lines) {
			Program.run(game, line);
		}
	}

	protected string look() {
		return Program.look(game);
	}

	protected Dragon main { get { return game.dragon.dragons[0]; } }
	protected Dragon helper { get { return game.dragon.dragons[1]; } }

	/// <summary>
	/// Starts a new game on that tutorial level, past the big tutorial panel of level 0.
	/// </summary>
	protected void play(int level) {
		game.tutorial.tutorialLevel = level;
		run("press newGame", "wait 0.2");
		if (level == 0) {
			run("press hideBigTutorial");
		}
	}

	protected Attackable[] enemies {
		get { return game.tile.locations.Select(l => l.GetComponent<Attackable>()).Where(a => a).ToArray(); }
	}

	protected static string at(Interactable thing) {
		return thing.gridSpot.x + " " + thing.gridSpot.y;
	}

	protected void reveal(Interactable thing) {
		run("drag " + at(thing));
	}

	protected void revealAll() {
		for (int i = 0; i < game.grid.gridWidth; i++) {
			for (int j = 0; j < game.grid.gridHeight; j++) {
				run("drag " + i + " " + j);
			}
		}
	}

	/// <summary>
	/// Taps the enemy until it falls; each fight takes 0.4 s between the blows.
	/// </summary>
	protected void kill(Attackable enemy) {
		for (int n = 0; n < 10 && enemy.alive; n++) {
			run("tap " + at(enemy), "wait 0.5");
		}
		Assert.False(enemy.alive);
	}
}
