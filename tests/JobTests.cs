/*
 * Each test plays through the same typed commands the console host parses. It then checks the text
 * that look prints, along with fields of the game, its dragons and the saved prefs file. Many
 * tests set fields directly to reach a situation without playing up to it. A wait of s seconds
 * runs s times 30 frames, less 0.001, rounded up.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job of DESIGN.md, played as a player does.
/// </summary>
public class JobTests : Player {

	[Fact]
	public void startShowsTheMainMenuAndItsButtonsOnceTheTutorialIsDone() {
		Assert.Contains("state: MAINMENU", look());
		Assert.Contains("mainMenu: loot: 0 | sanctuaryDragons: 0\n", look());
		Assert.Contains("tutorial_level\t0", File.ReadAllText(prefs));

		// A box at a known y lets the test see where showing the menu leaves it. Setting
		// tutorialLevel to 5, the level the finished tutorial reaches in the smoke-signal test,
		// unlocks the sanctuary and missions buttons.
		RectTransform box = new GameObject("box", typeof(RectTransform)).GetComponent<RectTransform>();
		box.localPosition = new Vector3(0, 200, 0);
		game.gui.mainMenu.boxes = new[] { box };
		game.tutorial.tutorialLevel = 5;
		run("press showMainMenu");
		Assert.Contains("mainMenu: loot: 0 | sanctuaryDragons: 0 | [sanctuary] | [missins]\n", look());
		game.lairActive = true;
		run("press showMainMenu");
		Assert.Contains("[lair] | [sanctuary]", look());
		// Runs 30 frames: 1 over 1/30 is 30, less 0.001, rounded up to 30. By then every tween has
		// ended on its target.
		run("wait 1");
		Assert.Equal(200, box.localPosition.y);
	}

	[Fact]
	public void newGameBuildsTheTutorialLevel() {
		// Runs 6 frames: 0.2 times 30, less 0.001, rounds up to 6.
		run("press newGame", "wait 0.2");
		Assert.Contains("state: PAUSE", look());
		Assert.Contains("\nbig: \n", look());
		Assert.Equal(new[] { 3, 3 }, new[] { game.grid.grid.GetLength(0), game.clouds.grid.GetLength(1) });
		Assert.Single(enemies);
		Assert.True(game.tutorial.borders[0].activeSelf);

		run("press hideBigTutorial");
		Assert.Contains("state: PLAY", look());
		Assert.Contains("message: message: Drag to dive through clouds", look());

		run("press leavePressed", "press handleGameOver");
		play(4);
		Assert.Equal(7, game.grid.gridWidth);
		Assert.Equal(5, game.tile.locations.Count);
		Assert.True(game.tile.caveAllowed);
		Assert.True(game.tutorial.borders[4].activeSelf);
	}

	[Fact]
	public void draggingClearsCloudsAndRevealedEnemiesStrike() {
		play(0);
		// This mission's progress rises with what reveal does: revealing one enemy takes it to 1.
		game.mission.firstMission = game.mission.getMission(4, 1, 0);
		Attackable enemy = enemies[0];
		reveal(enemy);

		Assert.False(game.clouds.grid[(int)enemy.gridSpot.x, (int)enemy.gridSpot.y].activeSelf);
		Assert.True(enemy.visible);
		Assert.Equal(1, game.currentGame.cloudsCleared);
		Assert.Equal(1, game.mission.firstMission.progress);
		Assert.Contains("message: message: Tap an enemy to attack until they are destroyed", look());
		// Health just under 1000 shows that a revealed enemy strikes the main dragon without being
		// tapped.
		Assert.InRange(main.currentHealth, 998, 999);
	}

	[Fact]
	public void tappingAnEnemyFightsItUntilItFalls() {
		play(0);
		game.mission.secondMission = game.mission.getMission(3, 1, 0);
		Attackable enemy = enemies[0];
		int loot = enemy.loot;
		reveal(enemy);
		run("tap " + at(enemy));
		double before = enemy.health;
		// Runs 15 frames. The fight takes exactly 20 health, the main dragon's damage in the stats
		// test.
		run("wait 0.5");
		Assert.Equal(before - 20, enemy.health);

		kill(enemy);
		Assert.Equal(1, game.currentGame.buildingsDestroyed);
		Assert.Equal(1, game.mission.secondMission.progress);
		// The 500 is the Destroyer achievement's killAllLoot. It is earned because this enemy is
		// the level's only one, as the achievement test also shows.
		Assert.Equal(loot, game.currentGame.loot - 500 - 1000);
		Assert.Contains("ruin", look());
	}

	[Fact]
	public void theMainDragonsDeathEndsTheRun() {
		play(0);
		reveal(enemies[0]);
		Assert.Contains("main/health: ", look());
		Assert.Contains("toastRoot/damageToast(Clone)/text: -", look());
		Assert.Equal(new Color(1, 0, 0, 0.5f), game.gui.main.flash.color);

		// At 0.5 health the next strike kills the main dragon. That ends the run, hides its bar
		// and empties the grid.
		main.currentHealth = 0.5;
		run("tap " + at(enemies[0]), "wait 0.1");
		Assert.Contains("gameOver: title: Game Over!", look());
		Assert.DoesNotContain("main/health", look());
		Assert.Equal(0, game.grid.gridRoot.childCount);
	}

	[Fact]
	public void aCaveHealsBothDragons() {
		Cave cave = null;
		// Caves are placed at random, so the level is replayed up to 30 times. If none comes, cave
		// stays null and reading its health throws.
		for (int n = 0; n < 30 && !cave; n++) {
			run("press leavePressed", "press handleGameOver");
			play(4);
			cave = game.tile.locations.Select(l => l.GetComponent<Cave>()).FirstOrDefault(c => c);
		}
		double pool = cave.health;
		helper.isInGame = true;
		helper.currentHealth = 100;
		// Main starts 20 short of full, so the 15 frames of healing must stop at its 1000 cap
		// while the helper gains the full 50.
		main.currentHealth = 980;
		reveal(cave);
		run("tap " + at(cave), "wait 0.5");

		Assert.Equal(1000, main.currentHealth);
		Assert.Equal(150, helper.currentHealth);
		Assert.Equal(pool - 50, cave.health);
	}

	[Fact]
	public void tappingTheSmokeSignalRescuesAWhelpAndGoesOn() {
		play(4);
		revealAll();
		// Killing the enemy that holds the eye starts the smoke at the goal. Tapping the goal's
		// cell then ends the level as a rescue.
		kill(enemies.First(e => e.hasEye));
		Assert.True(game.eyeFound);
		Assert.Contains("SMOKE", look());
		run("tap " + game.tile.eyeX + " " + game.tile.eyeY);

		Assert.Contains("gameOver: title: Rescued! | cloudsCleared: 49 | buildingsDestroyed: 1 | rescued: 1", look());
		Assert.Contains("\ntutorialEnd: \n", look());
		Assert.Equal(5, game.tutorial.tutorialLevel);
		run("press hideEndTutorial", "press handleGameOver", "wait 0.2");
		Assert.DoesNotContain("tutorialEnd", look());
		Assert.Equal(8, game.grid.grid.GetLength(0));
	}

	[Fact]
	public void theHelperActsOnItsFireRateAndFasterAfterAnAd() {
		helper.isInGame = true;
		helper.currentHealth = 750;
		play(5);
		// With no enemy revealed, the helper's act is a cloud. It has none yet by 0.5 s and one by
		// 1.1 s.
		run("wait 0.5");
		Assert.InRange(game.gui.first.speedBar.sizeDelta.x, 50, 70);
		Assert.Equal(0, game.currentGame.cloudsCleared);
		run("wait 0.6");
		Assert.Equal(1, game.currentGame.cloudsCleared);

		// Qualified by type, this reaches GuiManager's showAd, which opens the ad panel and
		// pauses. The bare showAd below goes to the first root component, in order, that has a
		// parameterless showAd.
		run("press GuiManager.showAd");
		Assert.Contains("\nad: \n", look());
		Assert.Equal(GameManager.STATE.PAUSE, game.gameState);
		long fired = helper.lastFireTime;
		// Runs 20 frames (19.5, less 0.001, rounded up). lastFireTime is in milliseconds, so a
		// move of about 600 means one firing at the boosted rate.
		run("press showAd", "wait 0.65");
		Assert.DoesNotContain("\nad: ", look());
		Assert.InRange(helper.lastFireTime, fired + 560, fired + 640);
	}

	[Fact]
	public void theLairUnlocksTheHelperAndSellsUpgrades() {
		game.sanctuaryDragons = 5;
		run("press showLair");
		Assert.Contains("lair: [firstUnlock/firstUnlockButton] | mainOne/", look());
		Assert.DoesNotContain("firstOne", look());
		run("press unlockDragon 1");
		Assert.True(helper.isInGame);
		Assert.Equal(750, helper.currentHealth);
		Assert.Equal(0, game.sanctuaryDragons);

		game.dragon.loot = 1500;
		run("press showLair");
		Assert.Contains("lair: firstUpgrades/firstOne/title: Icy Freeze", look());
		Assert.DoesNotContain("firstUnlockButton", look());
		// No root component has the type name mainOne, so press falls back to the scene object
		// named mainOne and calls buy on its UpgradeRow.
		run("press mainOne.buy");
		Assert.Equal(1, main.SlowBurn.level);
		// 1500 less the 1000 cost leaves 500. The next level costs 2000, so the button turns
		// disabled, and the second buy changes nothing.
		Assert.Equal(500, game.dragon.loot);
		Assert.Contains("mainOne/title: Slow Burn | mainOne/description: Burn them | mainOne/cost: 2000 loot | mainOne/chance: 5% chance | [mainOne/buyButton] (disabled)", look());
		run("press mainOne.buy");
		Assert.Equal(1, main.SlowBurn.level);

		// Runs 12 frames, enough for both tab tweens to end on their targets.
		run("press lairSelectTab firstTab", "wait 0.4");
		Assert.Equal(0.7f, GameObject.Find("mainTab").transform.localScale.x, 3);
		Assert.Equal(190, GameObject.Find("firstTab").transform.localPosition.y, 3);
	}

	[Fact]
	public void sendingWhelpsToTheSanctuaryResetsTheRun() {
		game.welpsRescued = 3;
		game.dragon.loot = 700;
		main.MidasTouch.level = 2;
		run("press showSanctuary");
		Assert.Contains("sanctuary: savedDragons: 0 | canSendOff: 3 | [sendOff]\n", look());
		// Moves the 3 rescued whelps into the sanctuary, resets loot and upgrade levels and saves
		// the lair as active.
		run("press sanctuarySendOff");

		Assert.Equal(3, game.sanctuaryDragons);
		Assert.Equal(0, game.welpsRescued);
		Assert.Equal(0, game.dragon.loot);
		Assert.Equal(0, main.MidasTouch.level);
		Assert.Contains("lair_active\t1", File.ReadAllText(prefs));
	}

	[Fact]
	public void aFinishedMissionPaysAndMakesWayForANewOne() {
		game.sanctuaryDragons = 5;
		// Unlocking the helper completes a mission, and its reward brings loot to 1000 and whelps
		// to 2. The second mission is then replaced by one outside ids 0 to 2.
		run("press showLair", "press unlockDragon 1", "wait 0.6");
		Assert.Contains("toast: title: Recruit companion dragon", look());
		Assert.Equal(1000, game.dragon.loot);
		Assert.Equal(2, game.welpsRescued);
		Assert.DoesNotContain(game.mission.secondMission.id, new[] { 0, 1, 2 });

		run("press showMainMenu");
		Assert.DoesNotContain("required: ", look());
		run("press showMissions");
		Assert.Contains("mission: first/", look());
		Assert.Contains("second/title: " + game.mission.secondMission.title, look());
		play(5);
		run("press showMissions");
		// Opening missions mid-run hides the grid root. Closing them shows it again and resumes
		// play.
		Assert.False(game.grid.gridRoot.gameObject.activeSelf);
		run("press hideMissions");
		Assert.DoesNotContain("required: ", look());
		Assert.True(game.grid.gridRoot.gameObject.activeSelf);
		Assert.Equal(GameManager.STATE.PLAY, game.gameState);
	}

	[Fact]
	public void destroyingEveryEnemyEarnsTheAchievement() {
		play(0);
		revealAll();
		kill(enemies[0]);
		Assert.Contains("message: loot: 500 | dragons: 1 | title: Destroyer", look());
		// The achievement's message pauses the run until it is dismissed.
		Assert.Equal(GameManager.STATE.PAUSE, game.gameState);
		Assert.Equal(1, game.mission.firstMission.progress);
	}

	[Fact]
	public void settingsSwitchMusicSoundAndCheats() {
		// Each toggle flips its Toggle, then calls the handler that toggleHandlers maps it to.
		// Music, toggled twice, ends on, and sound, toggled once, ends off.
		run("press showSettings", "toggle playMusic", "toggle playSounds", "toggle playMusic");
		Assert.True(game.backgroundMusic.isPlaying);
		Assert.False(game.sounds.soundOn);

		run("toggle cheatMode", "press showMainMenu");
		Assert.Contains("[clearStorage] | [addLoot] | [skipTutorial]", look());
		// The button shown as addLoot is wired to addResources here.
		run("press addResources");
		Assert.Contains("mainMenu: loot: 10000 | sanctuaryDragons: 1000", look());
		run("press skipTutorial");
		Assert.Contains("[lair]", look());
		run("press clearStorage");
		Assert.Contains("mainMenu: loot: 0 | sanctuaryDragons: 0", look());
	}

	[Fact]
	public void progressSurvivesARestartAndEscapeSavesAndQuits() {
		game.dragon.loot = 1234;
		game.welpsRescued = 2;
		main.Dodge.level = 3;
		// The values set above reach storage only through escape's save. Finding them again after
		// start() shows they were stored.
		run("key escape");
		Assert.True(Host.quit);

		start();
		Assert.Contains("mainMenu: loot: 1234", look());
		Assert.Equal(2, game.welpsRescued);
		Assert.Equal(3, main.Dodge.level);
	}

	[Fact]
	public void statsPauseTheRunAndLeavingEndsIt() {
		play(5);
		// Stats 0 are the main dragon's. Showing them pauses the run, and leaving from there ends
		// it as Game Over.
		run("press showStats 0");
		Assert.Contains("stats: speed: 1 | health: 1000 | damage: 20", look());
		Assert.Equal(GameManager.STATE.PAUSE, game.gameState);
		run("press hideStats", "press leavePressed");
		Assert.Contains("gameOver: title: Game Over!", look());
	}
}
