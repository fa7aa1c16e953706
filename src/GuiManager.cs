/*
 * Switches the game's screens and fills them from the GameManager found on the same GameObject in
 * Awake; Start opens the main menu. The screen methods for the main menu, missions, gameplay, game
 * over, lair, sanctuary and settings hide the other full-screen panels and turn one on. Most of
 * them then refresh texts and buttons from game state and slide boxes in through dropInBoxes,
 * which keeps each box's first position in restPositions. The stats, message and ad overlays set
 * PAUSE when shown and PLAY when hidden. showGameOver leaves its flag in endGame for
 * handleGameOver.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GuiManager : MonoBehaviour {

	/// <summary>
	/// main displays dragon 0 and first displays dragon 1; their toastRoot and speedBar also host
	/// the toasts and the timer bar.
	/// </summary>
	public DragonBar main, first, second;

	/// <summary>
	/// Prefab cloned once per call of toastDamage or toastAbility; it must carry a DamageToast
	/// component.
	/// </summary>
	public GameObject damageToast;

	/// <summary>
	/// Each nested class holds the inspector references of one screen: panel is what the show and
	/// hide methods switch, and boxes, where a screen has them, are animated in by dropInBoxes.
	/// </summary>
	[System.Serializable]
	public class	GamePlay{
		public GameObject	panel;
		public GameObject	eyeFound;
		public Text			dragonsResuced, gold;
	}
	public GamePlay			gameplay;


	[System.Serializable]
	public class	MainMenu{
		public GameObject	panel;
		public Text			loot, sanctuaryDragons;
		/// <summary>
		/// clearStorage, addLoot and skipTutorial are shown only in cheat mode by toggleCheats;
		/// lair, sanctuary and missins are shown by showMainMenu according to tutorial progress.
		/// </summary>
		public Button		clearStorage, addLoot, skipTutorial,lair, sanctuary, missins;
		public RectTransform[]	boxes;
	}
	public MainMenu			mainMenu;
	
	[System.Serializable]
	public class	GameOver{
		public GameObject	panel;
		public Text			title, cloudsCleared, buildingsDestroyed, rescued, loot, healthLost;
		public RectTransform[]	boxes;
	}
	public GameOver			gameOver;

	[System.Serializable]
	public class	Lair{
		public GameObject	panel, firstUpgrades, firstUnlock;
		/// <summary>
		/// loadLairUpgrades binds the first rows to dragon 1's upgrades and the main rows to dragon
		/// 0's.
		/// </summary>
		public UpgradeRow	firstOne, firstTwo, firstThree, firstFour,
							mainOne, mainTwo, mainThree, mainFour;
		public Button		firstUnlockButton;
		public Text			loot, dragons;
		public RectTransform[]	boxes;
	}
	public Lair				lair;
	
	[System.Serializable]
	public class	Stats{
		public GameObject	panel;
		public Text			speed, health, damage;
	}
	public Stats			stats;

	[System.Serializable]
	public class	Message{
		public GameObject	panel;
		public Text			loot, dragons, title;
	}
	public Message			message;

	[System.Serializable]
	public class	AdPanel{
		public GameObject	panel;
	}
	public AdPanel			ad;

	[System.Serializable]
	public class	Sanctuary{
		public GameObject	panel;
		public Text			savedDragons, canSendOff;
		public Button		sendOff;
		public RectTransform[]	boxes;
	}
	public Sanctuary		sanctuary;

	[System.Serializable]
	public class	Settings{
		public GameObject	panel;
		public Toggle		playMusic, playSounds, cheatMode;
		public RectTransform[]	boxes;
	}
	public Settings			settings;

	[System.Serializable]
	public class	Mission{
		public GameObject	panel;
		public RectTransform[]	boxes;
	}
	public Mission			mission;



	/// <summary>
	/// Set in Awake from this GameObject, so GameManager must be on the same object.
	/// </summary>
	[HideInInspector]
	public GameManager		game;

	
	/// <summary>
	/// Holds the flag from the last showGameOver; handleGameOver uses it to choose the main menu
	/// (true) or a new level (false). It starts true, so a handleGameOver with no earlier
	/// showGameOver returns to the menu.
	/// </summary>
	bool	endGame = true;
	
	
	/// <summary>
	/// Awake runs before Start, so game is ready when Start calls showMainMenu.
	/// </summary>
	private void Awake () {
		game = gameObject.GetComponent<GameManager>();
	}
	
	// Use this for initialization
	void Start () {
		showMainMenu();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Refreshes the in-game HUD: bars for dragons 0 and 1, the eye marker from game.eyeFound, and
	/// the loot and rescued counts. The dragons list needs at least two entries.
	/// </summary>
	public void updateGameplayGUI(){
		main.setForDragon(game.dragon.dragons[0]);
		first.setForDragon(game.dragon.dragons[1]);

		if(game.eyeFound){
			gameplay.eyeFound.SetActive(true);
		}
		else{
			gameplay.eyeFound.SetActive(false);
		}

		gameplay.gold.text = "" + game.dragon.getLoot();
		gameplay.dragonsResuced.text = "" + game.welpsRescued;
	}

	/// <summary>
	/// Clears stored dragon data and loads it back, so the in-memory data matches what clear left.
	/// It then shows the main menu, which saves again.
	/// </summary>
	public void	clearStorage(){
		game.dragon.clear();
		game.dragon.load();
		showMainMenu();
	}

	/// <summary>
	/// Cheat button: passes 0 and 10000 to addLoot, adds 1000 sanctuary dragons and saves before
	/// redrawing the menu so the new counts show.
	/// </summary>
	public void	addResources(){
		game.dragon.addLoot(0,10000);
		game.sanctuaryDragons += 1000;
		game.dragon.save();
		showMainMenu();
	}

	/// <summary>
	/// Sets the tutorial level to 10 and turns the lair on; showMainMenu then evaluates
	/// tutorialComplete() again to decide which menu buttons appear.
	/// </summary>
	public void skipTutorial(){
		game.tutorial.tutorialLevel = 10;
		game.lairActive = true;
		showMainMenu();
	}

	/// <summary>
	/// Enters MAINMENU, closes the other screens and tutorial borders, and reapplies cheat mode
	/// from the settings toggle's current state. The stats, message and ad overlays are left as
	/// they are.
	/// </summary>
	public void showMainMenu(){
		game.gameState = GameManager.STATE.MAINMENU;
		gameplay.panel.SetActive(false);
		gameOver.panel.SetActive(false);
		lair.panel.SetActive(false);
		sanctuary.panel.SetActive(false);
		settings.panel.SetActive(false);
		mission.panel.SetActive(false);

		game.tutorial.disableAllBorders();
		toggleCheats();

		// Sanctuary and missions need the tutorial done; the lair also needs lairActive, which
		// sanctuarySendOff and skipTutorial set.
		if(game.tutorialComplete()){
			//show lair if dragons rescued
			if(game.lairActive){
				mainMenu.lair.gameObject.SetActive(true);
			}
			else{
				mainMenu.lair.gameObject.SetActive(false);
			}
			mainMenu.sanctuary.gameObject.SetActive(true);
			mainMenu.missins.gameObject.SetActive(true);
		}
		else{
			mainMenu.lair.gameObject.SetActive(false);
			mainMenu.sanctuary.gameObject.SetActive(false);
			mainMenu.missins.gameObject.SetActive(false);
		}

		mainMenu.loot.text = game.dragon.loot.ToString();
		mainMenu.sanctuaryDragons.text = game.sanctuaryDragons.ToString();
		mainMenu.panel.SetActive(true);

		dropInBoxes(mainMenu.boxes);

		// Saving here means each return to the main menu persists dragon data, including after
		// clearStorage, addResources and sanctuarySendOff.
		game.dragon.save();
	}

	/// <summary>
	/// Leaves gameState unchanged; MissionManager.showMissions sets it before calling this, and
	/// hideMissions reads it to choose where to return.
	/// </summary>
	public void showMission(){
		gameOver.panel.SetActive(false);
		mainMenu.panel.SetActive(false);
		gameplay.panel.SetActive(false);
		mission.panel.SetActive(true);
		lair.panel.SetActive(false);
		sanctuary.panel.SetActive(false);
		settings.panel.SetActive(false);
		game.tutorial.disableAllBorders();

		dropInBoxes(mission.boxes);
	}

	/// <summary>
	/// Sets no state directly, but hideStats, hideMessage and hideAd each set PLAY, so the game
	/// leaves this call in PLAY with all overlays closed.
	/// </summary>
	public void showGamePlay(){
		mainMenu.panel.SetActive(false);
		gameplay.panel.SetActive(true);
		mission.panel.SetActive(false);
		hideStats();
		hideMessage();
		hideAd();
		gameOver.panel.SetActive(false);
		lair.panel.SetActive(false);
		sanctuary.panel.SetActive(false);
		settings.panel.SetActive(false);
	}

	/// <summary>
	/// Pauses and fills the results screen from game.currentGame. end true marks a loss; false
	/// counts a rescue.
	/// </summary>
	public void showGameOver(bool end){
		game.gameState = GameManager.STATE.PAUSE;
		gameOver.panel.SetActive(true);
		mainMenu.panel.SetActive(false);
		gameplay.panel.SetActive(false);
		mission.panel.SetActive(false);
		lair.panel.SetActive(false);
		sanctuary.panel.SetActive(false);
		settings.panel.SetActive(false);

		game.tutorial.disableAllBorders();

		if(end){
			gameOver.title.text = "Game Over!";
		}
		else{
			// The counters rise before the texts are written, so the rescued field already
			// includes this rescue: 2 earlier rescues show as 3.
			game.tutorial.finishedLevel();
			game.welpsRescued++;
			game.currentGame.rescued++;
			gameOver.title.text = "Rescued!";
		}

		endGame = end;
		gameOver.cloudsCleared.text = "" + game.currentGame.cloudsCleared;
		gameOver.buildingsDestroyed.text = "" + game.currentGame.buildingsDestroyed;
		gameOver.rescued.text = "" + game.currentGame.rescued;
		gameOver.loot.text = "" + game.currentGame.loot;
		gameOver.healthLost.text = "" + game.currentGame.healthlost;

		dropInBoxes(gameOver.boxes);
	}

	/// <summary>
	/// Continue button of the results screen: after a loss it returns to the menu; after a rescue
	/// it builds a new level and resumes play.
	/// </summary>
	public void handleGameOver(){
		if(endGame){
			showMainMenu();
		}
		else{
			game.generateNewLevel();
			showGamePlay();
		}
	}

	/// <summary>
	/// Opens the lair with tutorial borders off and picks dragon 1's unlock or upgrade view. It
	/// then binds the upgrade rows before the boxes drop in.
	/// </summary>
	public void showLair(){
		gameOver.panel.SetActive(false);
		mainMenu.panel.SetActive(false);
		gameplay.panel.SetActive(false);
		mission.panel.SetActive(false);
		lair.panel.SetActive(true);
		sanctuary.panel.SetActive(false);
		settings.panel.SetActive(false);

		game.tutorial.disableAllBorders();

		// Dragon 1 shows its upgrades once unlocked; until then the unlock panel shows, with its
		// button enabled only if 5 sanctuary dragons are affordable.
		if(game.dragon.dragons[1].isInGame){
			lair.firstUnlock.SetActive(false);
			lair.firstUpgrades.SetActive(true);
		}
		else{
			lair.firstUpgrades.SetActive(false);
			lair.firstUnlock.SetActive(true);

			if(game.canAfford(0,5)){
				lair.firstUnlockButton.interactable = true;
			}
			else{
				lair.firstUnlockButton.interactable = false;
			}
		}

		loadLairUpgrades();
		dropInBoxes(lair.boxes);
	}

	/// <summary>
	/// Shows the sanctuary and send-off counts; the send-off button works only when welpsRescued is
	/// above 0.
	/// </summary>
	public void showSanctuary(){
		gameOver.panel.SetActive(false);
		mainMenu.panel.SetActive(false);
		gameplay.panel.SetActive(false);
		mission.panel.SetActive(false);
		lair.panel.SetActive(false);
		sanctuary.panel.SetActive(true);
		settings.panel.SetActive(false);

		game.tutorial.disableAllBorders();

		sanctuary.savedDragons.text = game.sanctuaryDragons.ToString();
		sanctuary.canSendOff.text = game.welpsRescued.ToString();
		if(game.welpsRescued > 0){
			sanctuary.sendOff.interactable = true;
		}
		else{
			sanctuary.sendOff.interactable = false;
		}

		dropInBoxes(sanctuary.boxes);
	}

	public void showSettings(){
		gameOver.panel.SetActive(false);
		mainMenu.panel.SetActive(false);
		gameplay.panel.SetActive(false);
		mission.panel.SetActive(false);
		lair.panel.SetActive(false);
		sanctuary.panel.SetActive(false);
		settings.panel.SetActive(true);

		game.tutorial.disableAllBorders();

		settings.playMusic.isOn = game.musicOn;
		settings.playSounds.isOn = game.sounds.soundOn;
		settings.cheatMode.isOn = game.cheatMode;

		dropInBoxes(settings.boxes);
	}

	public void unlockDragon(int dragonindex){
		// Costs no loot and the same 5 sanctuary dragons that showLair checks. The health reset is
		// for dragon 1 whatever index is passed.
		game.spend(0,5);
		game.dragon.dragons[dragonindex].isInGame = true;
		game.dragon.resetHealth(1);
		game.mission.missionProgress(MissionManager.GOAL.DRAGON_RECRUITED, 1);
		// Reports the recruit to missions, then redraws the lair so dragon 1's unlock panel gives
		// way to its upgrades.
		showLair();
	}

	/// <summary>
	/// Moves every rescued whelp into the sanctuary and resets loot and upgrades. sentOff is read
	/// before welpsRescued is zeroed, so 3 whelps add 3 to sanctuaryDragons and 3 to
	/// ADVANCE_DRAGONS progress. Loot or whelps that a completed mission grants in missionProgress
	/// arrive after the save here and are saved by showMainMenu.
	/// </summary>
	public void sanctuarySendOff(){
		int sentOff = game.welpsRescued;
		game.sanctuaryDragons += game.welpsRescued;
		game.welpsRescued = 0;
		game.dragon.loot = 0;
		game.dragon.resetUpgrades();

		game.lairActive = true;

		game.dragon.save();
		sanctuary.savedDragons.text = game.sanctuaryDragons.ToString();
		sanctuary.canSendOff.text = game.welpsRescued.ToString();

		game.mission.missionProgress(MissionManager.GOAL.ADVANCE_DRAGONS,sentOff);
		showMainMenu();
	}

	/// <summary>
	/// Clones the toast prefab under dragon 0's bar for index 0 and under dragon 1's bar for any
	/// other index. SetParent with false keeps local values, which are then set directly: x is an
	/// integer from 150 to 174, y is 5 and scale is 1.
	/// </summary>
	public void	toastDamage(int dragonIndex, string modifier, string value){
		GameObject	go = Instantiate(damageToast);
		DamageToast	toast = go.GetComponent<DamageToast>();
		if(dragonIndex == 0){
			toast.transform.SetParent(main.toastRoot, false);
		}
		else{
			toast.transform.SetParent(first.toastRoot, false);
		}
		toast.transform.localPosition = new Vector3(Random.Range(150,175),5,0);
		toast.transform.localScale = new Vector3(1,1,1);
		toast.toast(modifier, value);
	}

	public void	toastAbility(int dragonIndex, string value){
		GameObject	go = Instantiate(damageToast);
		DamageToast	toast = go.GetComponent<DamageToast>();
		if(dragonIndex == 0){
			toast.transform.SetParent(main.toastRoot, false);
		}
		else{
			toast.transform.SetParent(first.toastRoot, false);
		}
		// Ability toasts go to negative x, the side opposite the damage toasts.
		toast.transform.localPosition = new Vector3(Random.Range(-150,-175),5,0);
		toast.transform.localScale = new Vector3(1,1,1);
		toast.toastAbility(value);
	}

	/// <summary>
	/// Only dragon 1's bar is sized; any other index does nothing. The width works out to percent
	/// times the parent's width, floored at 0: percent 0.4 with a 300-wide parent gives 40, then 40
	/// * 3 = 120.
	/// </summary>
	public void		updateDragonTimers(int dragonIndex, float percent){
		if(dragonIndex == 1){
			Rect rect = first.speedBar.rect;

			rect.width = percent * 100;
			if(rect.width < 0) rect.width = 0;
			rect.width = rect.width * (first.speedBar.transform.parent.GetComponent<RectTransform>().rect.width / 100);

			first.speedBar.sizeDelta = new Vector2(rect.width, rect.height);
		}
	}

	/// <summary>
	/// Raises the clicked tab's holder to the front and tweens the tab to full scale at y 190. The
	/// other tab shrinks to 0.7 at y 180, both over 0.3 seconds.
	/// </summary>
	public void	lairSelectTab(RectTransform tab){
		tab.parent.GetComponent<RectTransform>().SetAsLastSibling();

		// The reorder runs first, so with two holders child 0 of the grandparent is the holder
		// that was not clicked.
		RectTransform othertab = tab.parent.parent.GetChild(0).GetChild(1).GetComponent<RectTransform>();

		LeanTween.scale(tab, new Vector3(1,1,1), 0.3f);
		LeanTween.move(tab, new Vector3(tab.localPosition.x, 190, 0), 0.3f);

		LeanTween.scale(othertab, new Vector3(0.7f,0.7f,0.7f), 0.3f);
		LeanTween.move(othertab, new Vector3(othertab.localPosition.x, 180, 0), 0.3f);
	}

	/// <summary>
	/// Closing an overlay sets PLAY whatever the state was before; showGamePlay relies on this.
	/// </summary>
	public void hideStats(){
		game.gameState = GameManager.STATE.PLAY;
		stats.panel.SetActive(false);
	}

	/// <summary>
	/// Pauses and shows the chosen dragon's current health, base damage and base attack speed.
	/// </summary>
	public void showStats(int dragonIndex){
		game.gameState = GameManager.STATE.PAUSE;
		stats.panel.SetActive(true);

		stats.health.text = "" + game.dragon.dragons[dragonIndex].currentHealth;
		stats.damage.text = "" + game.dragon.dragons[dragonIndex].getBaseDamage();
		stats.speed.text = "" + game.dragon.dragons[dragonIndex].getBaseAttackSpeed();
	}

	public void hideMessage(){
		game.gameState = GameManager.STATE.PLAY;
		message.panel.SetActive(false);
	}

	/// <summary>
	/// Pauses for a reward message with its title, loot and dragon counts; hideMessage resumes
	/// play.
	/// </summary>
	public void showAchievement(string title, int loot, int dragons){
		game.gameState = GameManager.STATE.PAUSE;
		message.panel.SetActive(true);

		message.title.text = title;
		message.loot.text = "" + loot;
		message.dragons.text = "" + dragons;
	}

	public void showAd(){
		game.gameState = GameManager.STATE.PAUSE;
		ad.panel.SetActive(true);
	}

	public void hideAd(){
		game.gameState = GameManager.STATE.PLAY;
		ad.panel.SetActive(false);
	}

	/// <summary>
	/// Resting local position of each animated box, recorded on its first drop and not updated
	/// afterwards.
	/// </summary>
	Dictionary<RectTransform, Vector3> restPositions = new Dictionary<RectTransform, Vector3>();

	/// <summary>
	/// Drops each box from local y 1000 to its rest position over 0.5 seconds with an exponential
	/// ease-out, each starting 0.3 seconds after the one before. Three boxes start at 0, 0.3 and
	/// 0.6 seconds, and the last settles at 1.1 seconds.
	/// </summary>
	public void dropInBoxes(RectTransform[] boxes){
		float delay = 0;
		foreach(RectTransform box in boxes){
			// The position of a box's first drop is kept as its target, so a screen shown again
			// mid-flight still settles in its resting layout.
			if(!restPositions.ContainsKey(box)){
				restPositions[box] = box.transform.localPosition;
			}
			Vector3 trgpos = restPositions[box];
			box.transform.localPosition = new Vector3(0,1000,0);
			LeanTween.move(box, trgpos, 0.5f).setEase(LeanTweenType.easeOutExpo).setDelay(delay);
			delay += 0.3f;
		}
	}


	/// <summary>
	/// Writes the loot and sanctuary counts into the lair and hands each row this manager and one
	/// upgrade of dragon 1 (first rows) or dragon 0 (main rows).
	/// </summary>
	public void loadLairUpgrades(){
		lair.loot.text = "" + game.dragon.getLoot();
		lair.dragons.text = "" + game.sanctuaryDragons;

		lair.firstOne.setUpgrade(this, game.dragon.dragons[1].IcyFreeze);
		lair.firstThree.setUpgrade(this, game.dragon.dragons[1].AttackBoost);
		lair.firstFour.setUpgrade(this, game.dragon.dragons[1].StrongWings);

		lair.mainOne.setUpgrade(this, game.dragon.dragons[0].SlowBurn);
		lair.mainThree.setUpgrade(this, game.dragon.dragons[0].MidasTouch);
		lair.mainFour.setUpgrade(this, game.dragon.dragons[0].DeepBreaths);
	}


	/// <summary>
	/// The toggle methods copy each toggle's current isOn into game state rather than flipping a
	/// value, so repeated calls agree with the toggle.
	/// </summary>
	public void toggleMusic(){
		game.musicOn = settings.playMusic.isOn;
		game.updateBackgroundMusic();
	}

	public void toggleSound(){
		game.sounds.soundOn = settings.playSounds.isOn;
	}

	/// <summary>
	/// Also runs on every showMainMenu, so the three cheat buttons follow the settings toggle
	/// whenever the menu opens.
	/// </summary>
	public void toggleCheats(){
		if(settings.cheatMode.isOn){
			game.cheatMode = true;
			mainMenu.addLoot.gameObject.SetActive(true);
			mainMenu.clearStorage.gameObject.SetActive(true);
			mainMenu.skipTutorial.gameObject.SetActive(true);
		}
		else{
			game.cheatMode = false;
			mainMenu.addLoot.gameObject.SetActive(false);
			mainMenu.clearStorage.gameObject.SetActive(false);
			mainMenu.skipTutorial.gameObject.SetActive(false);
		}
	}
}
