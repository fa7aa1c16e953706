/*
 * Keeps the two dragons (main at index 0, helper at index 1) and the lasting loot total, and turns
 * their state into PlayerPrefs entries and back. Awake creates both dragons, prepares missions,
 * loads the saved state into them and then sets the starting missions, so the dragons must exist
 * before load writes into them. Damage and healing go through a dragon index and also update
 * analytics, sounds, GUI toasts and the current run's statistics. save writes flags as 1/0, and
 * writes skill levels and missions as comma-separated strings that load splits back by position,
 * so both methods must keep the same field order.
 */
using UnityEngine;

public class DragonManager : MonoBehaviour {
	const string KEY_LOOT = "loot";
	const string KEY_DRAGONS_SAVED = "dragons_saved";
	const string KEY_SANCTUARY_DRAGONS = "sanctuary_dragons";
	const string KEY_HELPER_ACTIVE = "helper_active";
	const string KEY_CHEAT_MODE = "cheat_mode";
	const string KEY_SOUND = "sound_on";
	const string KEY_MUSIC = "music_on";
	const string KEY_TUTORIAL_LEVEL = "tutorial_level";
	const string KEY_MAIN_SKILLS = "main_skills";
	const string KEY_HELPER_SKILLS = "helper_skills";
	const string KEY_LAIR_ACTIVE = "lair_active";
	const string HELPER_DRAGON_HEALTH = "helper_dragon_health";
	
	const string KEY_MISSION1 = "mission_1";
	const string KEY_MISSION2 = "mission_2";
	const string KEY_MISSION3 = "mission_3";

	/// <summary>
	/// Index 0 is the main dragon and index 1 the helper, matching the PLAYER enum; every method
	/// here indexes this array directly.
	/// </summary>
	public Dragon[] dragons;
	/// <summary>
	/// Loot total kept across runs and saved; GameManager.currentGame.loot counts only the current
	/// run.
	/// </summary>
	public int loot;
	
	[HideInInspector]
	public GuiManager gui;
	[HideInInspector]
	public GameManager game;
	
	void Awake() {
		gui = gameObject.GetComponent<GuiManager>();
		game = gameObject.GetComponent<GameManager>();
		
		dragons = new Dragon[2];
		dragons[0] = new Dragon(this, 0);
		// Only the main dragon starts in play; the helper's isInGame is set later by load from the
		// saved flag.
		dragons[0].isInGame = true;
		dragons[1] = new Dragon(this, 1);
		// Missions are set up before load, because load rebuilds the saved mission slots through
		// getMission.
		game.mission.initMissions ();
		
		load();
		
		game.mission.setInitialMissions();
	}
	
	void Start() {
		
	}
	
	//USES
	public void takeDamage (Transform source, double dmg, int dragonIndex) {
		// A successful dodge returns at once, so no health, analytics, sound or run statistics
		// change for that hit.
		if (dragons[dragonIndex].getDodge()) {
			game.gui.toastAbility(dragonIndex, "Dodge");
			return;
		}
		game.analytics.looseHealth(dmg);
		game.currentGame.healthlost+=dmg;
		
		// Index 0 flashes the main dragon's panel; any other index flashes the helper's panel.
		if (dragonIndex==0)
			game.gui.main.flashDamage();
		else
			game.gui.first.flashDamage();

		game.sounds.playAttackDragon();

		game.gui.toastDamage(dragonIndex, "-", ""+dmg);

		// Health is not clamped at zero: 3 health hit for 5 leaves -2.
		dragons[dragonIndex].currentHealth-=dmg;

		// Both death checks look at both dragons whatever index was hit; the main dragon at zero
		// or below ends the run as a loss, while the helper at zero or below is only taken out of
		// play.
		if (dragons[0].currentHealth<=0) {
			//Player Dead
			game.endGame(false);
		}
		
		if (dragons[1].currentHealth<=0) {
			//Dragon Dead, hide Dragon in game
			dragons[1].isInGame = false;
		}
	}

	//SAVEANDLOAD
	public void save () {
		PlayerPrefs.SetInt(KEY_LOOT, loot);
		PlayerPrefs.SetInt(KEY_DRAGONS_SAVED, game.welpsRescued);
		PlayerPrefs.SetInt(KEY_SANCTUARY_DRAGONS, game.sanctuaryDragons);
		// Booleans are stored as 1 for true and 0 for false, and load tests for exactly 1.
		PlayerPrefs.SetInt(KEY_HELPER_ACTIVE, (dragons[1].isInGame==true)?1:0);
		PlayerPrefs.SetInt(KEY_SOUND, (game.sounds.soundOn==true)?1:0);
		PlayerPrefs.SetInt(KEY_MUSIC, (game.musicOn==true)?1:0);
		PlayerPrefs.SetInt(KEY_TUTORIAL_LEVEL, game.tutorial.tutorialLevel);
		PlayerPrefs.SetInt(KEY_LAIR_ACTIVE, (game.lairActive==true)?1:0);
		// Helper health is a double but is stored as a float, so it is saved at float precision.
		PlayerPrefs.SetFloat(HELPER_DRAGON_HEALTH, (float)game.dragon.getHealth(1));

		// Skill order is IcyFreeze, Dodge, AttackBoost, DeepBreaths, SlowBurn, FirstStrike,
		// MidasTouch, StrongWings, giving for example "2,0,1,0,0,3,0,1"; load reads token 0 to 7
		// in this same order.
		string s = "";
		s += game.dragon.dragons[0].IcyFreeze.level + ",";
		s += game.dragon.dragons[0].Dodge.level + ",";
		s += game.dragon.dragons[0].AttackBoost.level + ",";
		s += game.dragon.dragons[0].DeepBreaths.level + ",";
		s += game.dragon.dragons[0].SlowBurn.level + ",";
		s += game.dragon.dragons[0].FirstStrike.level + ",";
		s += game.dragon.dragons[0].MidasTouch.level + ",";
		s += game.dragon.dragons[0].StrongWings.level;
		PlayerPrefs.SetString(KEY_MAIN_SKILLS, s);

		s = "";
		s += game.dragon.dragons[1].IcyFreeze.level + ",";
		s += game.dragon.dragons[1].Dodge.level + ",";
		s += game.dragon.dragons[1].AttackBoost.level + ",";
		s += game.dragon.dragons[1].DeepBreaths.level + ",";
		s += game.dragon.dragons[1].SlowBurn.level + ",";
		s += game.dragon.dragons[1].FirstStrike.level + ",";
		s += game.dragon.dragons[1].MidasTouch.level + ",";
		s += game.dragon.dragons[1].StrongWings.level;
		PlayerPrefs.SetString(KEY_HELPER_SKILLS, s);
		
		// Each mission is stored as "id,scalar,progress", the three arguments load passes back to
		// getMission.
		string m = "";
		m += game.mission.firstMission.id + ",";
		m += game.mission.firstMission.scalar + ",";
		m += game.mission.firstMission.progress;
		PlayerPrefs.SetString(KEY_MISSION1, m);
		m = "";
		m += game.mission.secondMission.id + ",";
		m += game.mission.secondMission.scalar + ",";
		m += game.mission.secondMission.progress;
		PlayerPrefs.SetString(KEY_MISSION2, m);
		m = "";
		m += game.mission.thirdMission.id + ",";
		m += game.mission.thirdMission.scalar + ",";
		m += game.mission.thirdMission.progress;
		PlayerPrefs.SetString(KEY_MISSION3, m);
		//FORCE SAVE HERE;
		PlayerPrefs.Save();
	}

	public void load () {
		// GetInt returns 0 for a missing key, so with no save loot, rescued welps, sanctuary
		// dragons, tutorial level and the helper and lair flags all start at 0 or false.
		loot = PlayerPrefs.GetInt(KEY_LOOT);
		game.welpsRescued = PlayerPrefs.GetInt(KEY_DRAGONS_SAVED);
		game.sanctuaryDragons = PlayerPrefs.GetInt(KEY_SANCTUARY_DRAGONS);
		game.dragon.dragons[1].isInGame = (PlayerPrefs.GetInt(KEY_HELPER_ACTIVE)==1)?true:false;
		// Sound and music default to 1 when the key is missing, so both start on before anything
		// has been saved.
		game.sounds.soundOn = (PlayerPrefs.GetInt(KEY_SOUND, 1)==1)?true:false;
		game.musicOn = (PlayerPrefs.GetInt(KEY_MUSIC, 1)==1)?true:false;
		game.tutorial.tutorialLevel = PlayerPrefs.GetInt(KEY_TUTORIAL_LEVEL);
		game.lairActive = (PlayerPrefs.GetInt(KEY_LAIR_ACTIVE)==1)?true:false;
		// With no save this gives 0.0, so the helper starts with no health.
		game.dragon.dragons[1].currentHealth = PlayerPrefs.GetFloat(HELPER_DRAGON_HEALTH);

		string s;
		s = PlayerPrefs.GetString(KEY_MAIN_SKILLS);
		// An empty string means nothing was saved, and the skill levels keep the values the Dragon
		// constructor gave them.
		if (s.Length>0) {
			// Exactly eight tokens are expected; fewer throw IndexOutOfRangeException and a
			// non-numeric token throws FormatException.
			string[] token = s.Split(',');
			game.dragon.dragons[0].IcyFreeze.level = int.Parse(token[0]);
			game.dragon.dragons[0].Dodge.level = int.Parse(token[1]);
			game.dragon.dragons[0].AttackBoost.level = int.Parse(token[2]);
			game.dragon.dragons[0].DeepBreaths.level = int.Parse(token[3]);
			game.dragon.dragons[0].SlowBurn.level = int.Parse(token[4]);
			game.dragon.dragons[0].FirstStrike.level = int.Parse(token[5]);
			game.dragon.dragons[0].MidasTouch.level = int.Parse(token[6]);
			game.dragon.dragons[0].StrongWings.level = int.Parse(token[7]);
		}

		s = PlayerPrefs.GetString(KEY_HELPER_SKILLS);
		if (s.Length>0) {
			string[] token = s.Split(',');
			game.dragon.dragons[1].IcyFreeze.level = int.Parse(token[0]);
			game.dragon.dragons[1].Dodge.level = int.Parse(token[1]);
			game.dragon.dragons[1].AttackBoost.level = int.Parse(token[2]);
			game.dragon.dragons[1].DeepBreaths.level = int.Parse(token[3]);
			game.dragon.dragons[1].SlowBurn.level = int.Parse(token[4]);
			game.dragon.dragons[1].FirstStrike.level = int.Parse(token[5]);
			game.dragon.dragons[1].MidasTouch.level = int.Parse(token[6]);
			game.dragon.dragons[1].StrongWings.level = int.Parse(token[7]);
		}

		string m;
		m = PlayerPrefs.GetString(KEY_MISSION1);
		if (m.Length>0) {
			string[] token = m.Split(',');
			// Replaces the whole first mission slot with the mission rebuilt from its saved id,
			// scalar and progress.
			game.mission.firstMission = game.mission.getMission(int.Parse(token[0]), int.Parse(token[1]), int.Parse(token[2]));
		}
		m = PlayerPrefs.GetString(KEY_MISSION2);
		if (m.Length>0) {
			string[] token = m.Split(',');
			game.mission.secondMission = game.mission.getMission(int.Parse(token[0]), int.Parse(token[1]), int.Parse(token[2]));
		}
		m = PlayerPrefs.GetString(KEY_MISSION3);
		if (m.Length>0) {
			string[] token = m.Split(',');
			game.mission.thirdMission = game.mission.getMission(int.Parse(token[0]), int.Parse(token[1]), int.Parse(token[2]));
		}
	}

	public void clear() {
		// Deletes every saved key; in-memory values such as loot and skill levels stay as they are
		// until the next load or save.
		PlayerPrefs.DeleteAll();
		game.mission.firstMission.scalar = 0;
		game.mission.setInitialMissions();
	}
	
	//SOURCES
	public double getHealth (int dragonIndex) {
		return dragons[dragonIndex].currentHealth;
	}
	
	public void addHealth(int dragonIndex, double add) {
		// A helper out of play gets no healing, and no analytics, sound or toast either.
		if (!dragons[dragonIndex].isInGame)
			return;

		game.analytics.gainHealth(add);

		game.sounds.playHeal();

		// The toast and analytics report the full amount asked for, not the amount left after the
		// cap below.
		game.gui.toastDamage(dragonIndex, "+", ""+add);

		dragons[dragonIndex].currentHealth+=add;
		// Caps health at the maximum: max 100, current 95, add 10 gives 105, which is set back to
		// 100.
		if (dragons[dragonIndex].currentHealth>dragons[dragonIndex].getMaxHealth()) {
			dragons[dragonIndex].currentHealth = dragons[dragonIndex].getMaxHealth();
		}
	}

	/// <summary>
	/// Sets all eight skill levels of both dragons to 0 in memory only; they are stored on the next
	/// save.
	/// </summary>
	public void resetUpgrades() {
		dragons[0].IcyFreeze.level = 0;
		dragons[0].Dodge.level = 0;
		dragons[0].AttackBoost.level = 0;
		dragons[0].DeepBreaths.level = 0;
		dragons[0].SlowBurn.level = 0;
		dragons[0].FirstStrike.level = 0;
		dragons[0].MidasTouch.level = 0;
		dragons[0].StrongWings.level = 0;

		dragons[1].IcyFreeze.level = 0;
		dragons[1].Dodge.level = 0;
		dragons[1].AttackBoost.level = 0;
		dragons[1].DeepBreaths.level = 0;
		dragons[1].SlowBurn.level = 0;
		dragons[1].FirstStrike.level = 0;
		dragons[1].MidasTouch.level = 0;
		dragons[1].StrongWings.level = 0;
	}

	public void resetHealth(int dragonIndex) {
		dragons[dragonIndex].currentHealth = dragons[dragonIndex].getMaxHealth();
	}
	
	public double getAttackSpeed(int dragonIndex) {
		return dragons[dragonIndex].getAttackSpeed();
	}
	
	public double getBaseSpeed(int dragonIndex) {
		return dragons[dragonIndex].getBaseAttackSpeed();
	}
	
	public double getDamage(int dragonIndex) {
		return dragons[dragonIndex].getDamage();
	}
	
	public double getBaseDamage(int dragonIndex) {
		return dragons[dragonIndex].getBaseDamage();
	}

	public int getLoot() {
		return loot;
	}
	
	public void addLoot(int dragonIndex, int toAdd) {
		// Midas Touch doubles the amount, so 5 becomes 10, and the doubled value goes to mission
		// progress, the run total and the lasting total.
		if (dragons[dragonIndex].getMidasTouch()) {
			game.gui.toastAbility(dragonIndex, "Midas Touch");
			toAdd*=2;
		}
		game.mission.missionProgress(MissionManager.GOAL.COLLECT_LOOT, toAdd);
		game.currentGame.loot += toAdd;
		loot+=toAdd;
	}

	public bool getClearBlock(int dragonIndex) {
		return dragons[dragonIndex].getClearBlock();
	}
	
	public bool getStrikeBlock(int dragonIndex) {
		return dragons[dragonIndex].getStrikeBlock();
	}

	/// <summary>
	/// Subtracts with no check against the balance; GameManager.canAfford is the check available
	/// before spending.
	/// </summary>
	public void removeLoot(int toRemove) {
		loot-=toRemove;
	}

	public bool getDeepFreeze(int dragonIndex) {
		return dragons[dragonIndex].getDeepFreeze();
	}

	public bool getSlowBurn(int dragonIndex) {
		return dragons[dragonIndex].getSlowBurn();
	}
}
