using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the helper dragon: every fireRate seconds it attacks a revealed enemy or, with none
/// revealed, clears a cloud.
/// </summary>
public class DragonAutomater : MonoBehaviour {

	bool running = false;
	bool boosted = false;

	[HideInInspector]
	public GameManager game;

	void Awake() {
		game = gameObject.GetComponent<GameManager>();
	}

	void Update() {
		Dragon helper = game.dragon.dragons[1];
		if (!running || game.gameState != GameManager.STATE.PLAY || !helper.isInGame) {
			return;
		}
		float rate = boosted ? helper.boostFireRate : helper.fireRate;
		// lastFireTime is kept in milliseconds of game time.
		float waited = (now() - helper.lastFireTime) / 1000f;
		game.gui.updateDragonTimers(1, waited / rate);
		if (waited >= rate) {
			helper.lastFireTime = now();
			fire();
		}
	}

	public void RunDragons() {
		running = true;
		game.dragon.dragons[1].lastFireTime = now();
	}

	public void stopDragons() {
		running = false;
		boosted = false;
	}

	/// <summary>
	/// The helper fires faster for the rest of the level.
	/// </summary>
	public void activateBoost() {
		boosted = true;
	}

	long now() {
		return (long)(Time.time * 1000);
	}

	void fire() {
		List<Attackable> enemies = new List<Attackable>();
		foreach (GameObject location in game.tile.locations) {
			Attackable enemy = location.GetComponent<Attackable>();
			if (enemy && enemy.ready()) {
				enemies.Add(enemy);
			}
		}
		if (enemies.Count > 0) {
			Attackable enemy = enemies.getRandom();
			StartCoroutine(game.touch.combat(enemy.gridSpot, enemy.getAttackSpeed(), 1));
			return;
		}

		List<GameObject> clouds = new List<GameObject>();
		foreach (GameObject cloud in game.clouds.grid) {
			if (cloud.activeSelf) {
				clouds.Add(cloud);
			}
		}
		if (clouds.Count > 0) {
			game.touch.popCloud(clouds.getRandom().transform, 1);
		}
	}
}
