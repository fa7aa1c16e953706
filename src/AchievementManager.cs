using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Achievements earned within one level; each gives its reward once, when its progress reaches
/// what it requires.
/// </summary>
public class AchievementManager : MonoBehaviour {

	public enum Achieve { KILLALL }

	[System.Serializable]
	public class PerLevel {
		public string title;
		public int progress;
		public int required;
		public int loot;
		public int dragons;
	}

	public int killAllLoot = 500;
	public int killAllDragons = 1;

	public Dictionary<Achieve, PerLevel> perLevel = new Dictionary<Achieve, PerLevel>();

	[HideInInspector]
	public GameManager game;

	void Awake() {
		game = gameObject.GetComponent<GameManager>();
	}

	/// <summary>
	/// Called once the level's grid is built: KILLALL requires every enemy placed on it.
	/// </summary>
	public void initPerLevel() {
		int enemies = 0;
		foreach (GameObject location in game.tile.locations) {
			if (location.GetComponent<Attackable>()) {
				enemies++;
			}
		}
		perLevel[Achieve.KILLALL] = new PerLevel() {
			title = "Destroyer", required = enemies, loot = killAllLoot, dragons = killAllDragons
		};
	}

	public void addPerLevel(Achieve key, int value) {
		PerLevel achievement = perLevel[key];
		achievement.progress += value;
		if (achievement.progress >= achievement.required && achievement.progress - value < achievement.required) {
			game.dragon.addLoot(0, achievement.loot);
			game.welpsRescued += achievement.dragons;
			game.mission.missionProgress(MissionManager.GOAL.DESTROYER_EARNED, 1);
			game.gui.showAchievement(achievement.title, achievement.loot, achievement.dragons);
		}
	}
}
