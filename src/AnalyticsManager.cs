/*
 * Every tally only grows between resets. So newLevel must run at the start of each level, or the
 * next logged line sums two levels. levelComplete reads the tallies without clearing them.
 */
using UnityEngine;

/// <summary>
/// Tallies what happens in a level, from newLevel to levelComplete, which logs the tallies as one
/// line.
/// </summary>
public class AnalyticsManager : MonoBehaviour {

	/// <summary>
	/// Not counted here: it holds the total passed to newLevel and is logged as given.
	/// </summary>
	int welpsRescued;
	int attacks;
	int cloudsCleared;
	int enemiesSpawned;
	int cavesSpawned;
	/// <summary>
	/// Kept as doubles, so fractional damage and healing add up without rounding to whole numbers.
	/// </summary>
	double damageDealt;
	double healthLost;
	double healthGained;

	public void newLevel(int welpsRescued) {
		this.welpsRescued = welpsRescued;
		attacks = 0;
		cloudsCleared = 0;
		enemiesSpawned = 0;
		cavesSpawned = 0;
		damageDealt = 0;
		healthLost = 0;
		healthGained = 0;
	}

	public void levelComplete() {
		Debug.Log("level with " + welpsRescued + " whelps rescued: " + attacks + " attacks, " + damageDealt + " damage dealt, "
			+ healthLost + " health lost, " + healthGained + " health gained, " + cloudsCleared + " clouds cleared, "
			+ enemiesSpawned + " enemies, " + cavesSpawned + " caves");
	}

	public void attack() {
		attacks++;
	}

	public void dealDamage(double damage) {
		damageDealt += damage;
	}

	public void looseHealth(double health) {
		healthLost += health;
	}

	public void gainHealth(double health) {
		healthGained += health;
	}

	public void cloudCleared() {
		cloudsCleared++;
	}

	public void EnemySpawned() {
		enemiesSpawned++;
	}

	public void caveSpawned() {
		cavesSpawned++;
	}
}
