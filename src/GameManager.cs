/*
 * Central hub that fetches sibling components in Awake and shares them through public fields, so
 * other managers reach each other through it. It holds the game state, the current run's
 * statistics and the lasting counters and flags that DragonManager saves and loads. A run starts
 * in newGame, which resets the run, refills the main dragon's health and counts a NEW_GAMES
 * mission step, and then generateNewLevel sets PLAY and starts the level-building coroutine.
 * endGame stops the dragons, saves, destroys everything spawned under the grid, cloud, particle
 * and toast roots, and shows the game-over screen. It also plays a rewarded ad, spends loot and
 * sanctuary dragons, and switches the background music.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {
  public enum STATE { MAINMENU, PLAY, LAIR, SANCTUARY, PAUSE }
  public STATE gameState = STATE.MAINMENU;

  [System.Serializable]
  public class CurrentGame {
    public int cloudsCleared;
    public int buildingsDestroyed;
    public int rescued;
    public double healthlost;
    public int loot;

    public void reset() {
      cloudsCleared = 0;
      buildingsDestroyed = 0;
      rescued = 0;
      loot = 0;
      healthlost = 0;
    }
  }

  public CurrentGame currentGame;

  [HideInInspector]
  public TileManager tile;
  [HideInInspector]
  public GridBuilder grid;
  [HideInInspector]
  public CloudBuilder clouds;
  [HideInInspector]
  public ParticleManager parts;
  [HideInInspector]
  public GuiManager gui;
  [HideInInspector]
  public DragonManager dragon;
  [HideInInspector]
  public TouchManager touch;
  [HideInInspector]
  public DragonAutomater auto;
  [HideInInspector]
  public AudioManager sounds;
  [HideInInspector]
  public AnalyticsManager analytics;
  [HideInInspector]
  public TutorialManager tutorial;
  [HideInInspector]
  public AchievementManager achieve;
  [HideInInspector]
  public MissionManager mission;

  public AudioSource backgroundMusic;

  /// <summary>
  /// Moves made in the current level; createLevel sets it back to 0.
  /// </summary>
  private int moves;
  public int welpsRescued = 0;
	public int sanctuaryDragons = 0;
	public bool eyeFound = false;
	public bool cheatMode = false;
	public bool lairActive = false;
  public bool musicOn = true;

  void Awake() {
    tile = gameObject.GetComponent<TileManager>();
    grid = gameObject.GetComponent<GridBuilder>();
    clouds = gameObject.GetComponent<CloudBuilder>();
    parts = gameObject.GetComponent<ParticleManager>();
    gui = gameObject.GetComponent<GuiManager>();
    dragon = gameObject.GetComponent<DragonManager>();
    touch = gameObject.GetComponent<TouchManager>();
    auto = gameObject.GetComponent<DragonAutomater>();
    sounds = gameObject.GetComponent<AudioManager>();
    analytics = gameObject.GetComponent<AnalyticsManager>();
    tutorial = gameObject.GetComponent<TutorialManager>();
    achieve = gameObject.GetComponent<AchievementManager>();
    mission = gameObject.GetComponent<MissionManager>();

    Advertisement.Initialize("YOUR_ADS_GAME_ID", false);
  }

  void Start() {
    updateBackgroundMusic();
  }

  void Update() {
    // On Android the back button arrives as KeyCode.Escape; progress is saved before the
    // application quits.
    if(Input.GetKeyDown(KeyCode.Escape)) {
      dragon.save();
      Application.Quit();
    }
  }

  public int getMoves() {
    return moves;
  }
  
  public void moveOne() {
    moves+=1;
  }

  public void showAd() {
    gui.hideAd();
    StartCoroutine(ShowAdWhenReady());
  }

  public void leavePressed() {
    if (gameState==STATE.PLAY) {
      endGame(false);
    }
  }
	
  /// <summary>
  /// true counts one RESCUE_WHELPS mission step and passes false to showGameOver; false, as from
  /// death or leavePressed, passes true.
  /// </summary>
  public void endGame(bool toNextLevel) {
    auto.stopDragons();
		dragon.save();
		analytics.levelComplete();
    // Destroy takes effect at the end of the frame, so removing children while looping over the
    // transform does not disturb the loop.
    foreach (Transform child in grid.gridRoot) {
      Destroy(child.gameObject);
    }
    foreach (Transform child in clouds.cloudRoot) {
      Destroy(child.gameObject);
    }
    foreach (Transform child in parts.transform) {
      Destroy(child.gameObject);
    }
    foreach (Transform child in gui.main.toastRoot) {
      Destroy(child.gameObject);
    }
		foreach (Transform child in gui.first.toastRoot) {
      Destroy(child.gameObject);
    }
		if (toNextLevel) {
			mission.missionProgress(MissionManager.GOAL.RESCUE_WHELPS, 1);
		}
	
    gui.showGameOver(!toNextLevel);
  }

  public void newGame () {
    currentGame.reset();
    gui.showGamePlay();
    // Health is then set to the maximum again on the next line, so the main dragon always starts a
    // new game at full health.
    if (dragon.getHealth(0)==0) {
      dragon.resetHealth(0);
    }
    dragon.resetHealth(0);
	mission.missionProgress(MissionManager.GOAL.NEW_GAMES, 1);
    generateNewLevel();
  }

  public void generateNewLevel() {
		analytics.newLevel(welpsRescued);
    gameState = STATE.PLAY;
    StartCoroutine(createLevel());
  }

  /// <summary>
  /// Both limits must hold: with 50 loot and 2 sanctuary dragons, a cost of 40 loot and 3 dragons
  /// returns false.
  /// </summary>
  public bool canAfford(int lootToSpend, int dragonsToSpend) {
    return (dragon.getLoot() >= lootToSpend && sanctuaryDragons >= dragonsToSpend);
  }

  /// <summary>
  /// Takes both amounts without checking them, so call canAfford first.
  /// </summary>
  public void spend(int loot, int dragons) {
    dragon.removeLoot(loot);
    sanctuaryDragons -= dragons;
  }

  public void updateBackgroundMusic() {
    if(musicOn) {
      backgroundMusic.Play();
    } else {
      backgroundMusic.Stop();
    }
  }

  IEnumerator createLevel () {
    tile.hideSmoke();
    // Waits 0.1 seconds after hiding the smoke before resetting the level counters and starting
    // the dragons.
    yield return new WaitForSeconds(0.1f);
	eyeFound = false;
    moves = 0;
	tutorial.startTutorial();
    touch.setMasks();
    achieve.initPerLevel();
    gui.updateGameplayGUI();
    auto.RunDragons();
  }

  IEnumerator ShowAdWhenReady() {
    // Checks again every frame until an ad is ready.
    while (!Advertisement.isReady()) {
      yield return null;
    }
	ShowOptions options = new ShowOptions();
	// The boost is activated for any show result, whether the ad finished, was skipped or failed.
	options.resultCallback = result => {
		auto.activateBoost();
	};
    Advertisement.Show(null, options);
  }

  public bool tutorialComplete() {
    // The tutorial counts as complete from level 5 upward.
    if (tutorial.tutorialLevel < 5) {
        return false;
    } else {
        return true;
    }
  }
}
