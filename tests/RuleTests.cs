/*
 * Checks single game rules directly on the objects of a freshly built scene, each test starting
 * with a new game and its own prefs file. Most tests enter a tutorial level with play, set upgrade
 * levels, health or counters by hand, then trigger enemy act or react, mission progress, saving or
 * a restart, and compare exact numbers. revealedEnemy is the shared setup: level 0, the first
 * enemy uncovered, its health reset and the main dragon at 1000 health so damage reads off a known
 * start.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the jobs rest on.
/// </summary>
public class RuleTests : Player {

	Attackable revealedEnemy(double health) {
		play(0);
		Attackable enemy = enemies[0];
		reveal(enemy);
		enemy.initBuilding(health);
		main.currentHealth = 1000;
		return enemy;
	}

	[Fact]
	public void upgradeCostsDoubleWithEachLevel() {
		// Level 2 of DeepBreaths costs 8 dragons and 20000 loot, both lines in one string.
		Assert.Equal("1000 loot", main.IcyFreeze.getCost());
		main.DeepBreaths.level = 2;
		Assert.Equal("8 dragons\n20000 loot", main.DeepBreaths.getCost());
		Assert.Equal("10% chance", main.DeepBreaths.getChance());
		Assert.Equal("", new Upgrade().getCost());
	}

	[Fact]
	public void finishedMissionsAreReplacedByAnotherScaledOne() {
		Mission copy = game.mission.masterList[3].copy(3);
		Assert.Equal(new[] { 90, 3000, 6, 3 }, new[] { copy.required, copy.loot, copy.whelps, copy.scalar });
		// Every value but 8 is excluded, so the random pick can only be 8.
		Assert.Equal(8, Enumerable.Range(0, 9).ToList().getRandom(new HashSet<int> { 0, 1, 2, 3, 4, 5, 6, 7 }));

		MissionManager missions = game.mission;
		// Thirty rounds of completing the first mission: each replacement must differ from all
		// three current ids, scale the master requirement by a scalar of 1 to 3, and start at zero
		// progress.
		for (int n = 0; n < 30; n++) {
			int[] current = { missions.firstMission.id, missions.secondMission.id, missions.thirdMission.id };
			missions.missionProgress(missions.firstMission.goal, missions.firstMission.required);
			Mission next = missions.firstMission;
			Assert.DoesNotContain(next.id, current);
			Assert.Equal(missions.masterList[next.id].required * next.scalar, next.required);
			Assert.InRange(next.scalar, 1, 3);
			Assert.Equal(0, next.progress);
		}
	}

	[Fact]
	public void sanctuaryDragonsStrengthenBothDragons() {
		game.sanctuaryDragons = 10;
		Assert.Equal(new double[] { 21, 2, 1001 }, new[] { main.getBaseDamage(), main.getBaseAttackSpeed(), main.getMaxHealth() });
		Assert.Equal(new[] { 16, 1.75, 751 }, new[] { helper.getBaseDamage(), helper.getBaseAttackSpeed(), helper.getMaxHealth() });
		helper.AttackBoost.level = 20;
		// Level 20 AttackBoost doubles the helper's base damage of 16 to 32.
		Assert.Equal(32, helper.getDamage());
	}

	[Fact]
	public void rescuedWhelpsMakeEnemiesHitHarder() {
		Attackable enemy = revealedEnemy(50);
		game.welpsRescued = 10;
		for (int n = 0; n < 10; n++) {
			double before = main.currentHealth;
			enemy.act(game.parts, game, 0);
			// Rounded to two places because the damage is a double; 2.4 is exactly twice 1.2.
			Assert.Contains(System.Math.Round(before - main.currentHealth, 2), new[] { 1.2, 2.4 });
		}
	}

	[Fact]
	public void aCavesPoolEmptiesWithAFullLastVisit() {
		play(4);
		// A copy of the cave prefab, so the shared prefab's health is left untouched.
		Cave cave = Object.Instantiate(game.tile.caves[0]).GetComponent<Cave>();
		cave.initBuilding(90);
		main.currentHealth = 800;

		// Each visit heals 50 and costs the cave 50: 90 to 40 with 800 to 850, then 40 to 0 still
		// gives the full 50, and the empty third visit gives nothing.
		cave.react(game.parts, game, 0);
		Assert.Equal(new double[] { 40, 850 }, new[] { cave.health, main.currentHealth });
		cave.react(game.parts, game, 0);
		Assert.Equal(new double[] { 0, 900 }, new[] { cave.health, main.currentHealth });
		Assert.False(cave.healthbar.transform.parent.gameObject.activeSelf);
		cave.react(game.parts, game, 0);
		Assert.Equal(900, main.currentHealth);
	}

	[Fact]
	public void icyFreezeSkipsOneEnemyTurn() {
		Attackable enemy = revealedEnemy(100);
		main.IcyFreeze.level = 20;
		// Level 20 sets frozen to 2; the first act then does no damage and only the second one
		// hits.
		enemy.react(game.parts, game, 0);
		Assert.Equal(2, enemy.frozen);
		Assert.Contains("text: Icy Freeze", look());

		enemy.act(game.parts, game, 0);
		Assert.Equal(1000, main.currentHealth);
		enemy.act(game.parts, game, 0);
		Assert.True(main.currentHealth < 1000);
	}

	[Fact]
	public void slowBurnTicksThreeTimesAndAKillByItPaysOnce() {
		Attackable enemy = revealedEnemy(59);
		main.SlowBurn.level = 20;
		// The hit takes 59 to 39; three seconds of burning bring it to 19.
		enemy.react(game.parts, game, 0);
		Assert.Equal(39, enemy.health);
		run("wait 3");
		Assert.Equal(19, enemy.health, 3);

		// A fresh game with a 25-health enemy, burning cleared first; a death caused by the burn
		// must count exactly once in both counters.
		enemy = revealedEnemy(25);
		enemy.burning = 0;
		enemy.react(game.parts, game, 0);
		run("wait 3");
		Assert.False(enemy.alive);
		Assert.Equal(1, game.currentGame.buildingsDestroyed);
		Assert.Equal(1, game.achieve.perLevel[AchievementManager.Achieve.KILLALL].progress);
	}

	[Fact]
	public void loadReadsBackTheSavedSkillsAndMissions() {
		Upgrade[] skills = { main.IcyFreeze, main.Dodge, main.AttackBoost, main.DeepBreaths, main.SlowBurn, main.FirstStrike, main.MidasTouch, main.StrongWings };
		for (int i = 0; i < 8; i++) {
			skills[i].level = i + 1;
		}
		helper.StrongWings.level = 4;
		game.mission.secondMission = game.mission.getMission(5, 2, 3);
		// Skills are written as one comma list in the order above, so the numbers 1 to 8 check
		// that order too.
		game.dragon.save();
		Assert.Contains("main_skills\t1,2,3,4,5,6,7,8", File.ReadAllText(prefs));

		// Rebuilds the scene, reading the same prefs file because the environment variable still
		// points at it.
		start();
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 8 }, new[] { main.IcyFreeze, main.Dodge, main.AttackBoost, main.DeepBreaths, main.SlowBurn, main.FirstStrike, main.MidasTouch, main.StrongWings }.Select(u => u.level));
		Assert.Equal(4, helper.StrongWings.level);
		Mission second = game.mission.secondMission;
		Assert.Equal(new[] { 5, 2, 3, 10 }, new[] { second.id, second.scalar, second.progress, second.required });
	}

	[Fact]
	public void tutorialMessagesFollowTheirChain() {
		TutorialManager tutorial = game.tutorial;
		tutorial.showAttack();
		tutorial.showEye();
		Assert.Equal(TutorialManager.MSG.ALWAYS, tutorial.msg);
		tutorial.showSwipe();
		tutorial.hideMessage(TutorialManager.MSG.CLOUDS);
		// EYE only shows once the CLOUDS message has been hidden; before that the message stays
		// ALWAYS.
		tutorial.showEye();
		Assert.Equal(TutorialManager.MSG.EYE, tutorial.msg);

		tutorial.tutorialLevel = 1;
		tutorial.showGoodJob();
		tutorial.hideMessage(TutorialManager.MSG.GOODJOB);
		run("wait 0.6");
		Assert.Equal("Rescue 5 whelps to finish the tutorial", tutorial.message.message.text);

		tutorial.tutorialLevel = 4;
		tutorial.finishedLevel();
		Assert.True(tutorial.tutorialEnd.panel.activeSelf);
		// At level 10 finishedLevel leaves the level where it is.
		tutorial.tutorialLevel = 10;
		tutorial.finishedLevel();
		Assert.Equal(10, tutorial.tutorialLevel);
	}

	[Fact]
	public void healingIsCappedAndTheHelperLeavesAtZero() {
		play(5);
		// The helper is not in game, so healing leaves it at 0.
		game.dragon.addHealth(1, 100);
		Assert.Equal(0, helper.currentHealth);
		helper.isInGame = true;
		helper.currentHealth = 700;
		// Healing from 700 stops at the helper's 750 maximum.
		game.dragon.addHealth(1, 100);
		Assert.Equal(750, helper.currentHealth);

		// Damage aimed at the helper removes it at zero and never spills onto the main dragon.
		game.dragon.takeDamage(null, 750, 1);
		Assert.False(helper.isInGame);
		Assert.Equal(1000, main.currentHealth);
		game.gui.updateGameplayGUI();
		Assert.False(game.gui.first.gameObject.activeSelf);
	}

	[Fact]
	public void abilitiesAtLevelTwentyAlwaysHappen() {
		Attackable enemy = revealedEnemy(100);
		main.AttackBoost.level = 20;
		main.FirstStrike.level = 20;
		// Both at level 20: the tap takes 40 from 100 and the enemy does not strike back.
		run("tap " + at(enemy));
		Assert.Equal(60, enemy.health);
		Assert.Equal(1000, main.currentHealth);
		Assert.Contains("text: First Strike", look());

		main.Dodge.level = 20;
		enemy.act(game.parts, game, 0);
		Assert.Equal(1000, main.currentHealth);

		// Level 100 turns 5 loot into 10.
		main.MidasTouch.level = 100;
		int loot = game.dragon.loot;
		game.dragon.addLoot(0, 5);
		Assert.Equal(loot + 10, game.dragon.loot);
		Assert.Contains("text: Midas Touch", look());
	}

	[Fact]
	public void strongWingsAndDeepBreathReachTheNeighbours() {
		play(0);
		run("drag 0 0");
		main.StrongWings.level = 20;
		run("drag 1 1");
		// The count of 9 shows that the drag at 1 1 cleared its neighbours as well.
		Assert.Equal(9, game.currentGame.cloudsCleared);

		run("press leavePressed", "press handleGameOver");
		play(10);
		revealAll();
		main.DeepBreaths.level = 20;
		// First throws if no two enemies touch, so the level 10 layout must have such a pair.
		Attackable enemy = enemies.First(e => enemies.Any(n => n != e && distance(n, e) <= 1));
		Attackable[] neighbours = enemies.Where(n => n != enemy && distance(n, enemy) <= 1).ToArray();
		double[] before = neighbours.Select(n => n.health).ToArray();
		run("tap " + at(enemy), "wait 0.5");
		// Each neighbour loses 20 from DeepBreaths, floored at 0.
		Assert.Equal(before.Select(h => System.Math.Max(0, h - 20)), neighbours.Select(n => n.health));
	}

	/// <summary>
	/// Chebyshev distance, so diagonal cells count as neighbours: (2,3) and (3,4) are at distance
	/// 1.
	/// </summary>
	static float distance(Interactable a, Interactable b) {
		return System.Math.Max(System.Math.Abs(a.gridSpot.x - b.gridSpot.x), System.Math.Abs(a.gridSpot.y - b.gridSpot.y));
	}
}
