/*
 * Drives the tutorial's growing practice levels and its step-by-step hints. startTutorial reads
 * tutorialLevel, builds both the building grid and the cloud grid through smallLevel, and shows
 * the matching border; finishedLevel advances the level for the next call. On level 0 the hints
 * follow a chain guarded by msg: ALWAYS, then CLOUDS, ATTACK and EYE, with GOODJOB following on
 * level 1. hideMessage moves the chain on when the expected step is dismissed. Later levels show
 * timed messages that appear after half a second and hide after three.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public partial class TutorialManager : MonoBehaviour
{

	[HideInInspector]
	public GameManager game;

	[System.Serializable]
	public class Message
	{
		public GameObject panel;
		public Text message;
	}
	[System.Serializable]
	public class BigMessage
	{
		public GameObject panel;
		public Text message;
	}
	[System.Serializable]
	public class TutorialEnd
	{
		public GameObject panel;
	}

	[System.Serializable]
	public class GridSettings
	{
		public int width;
		public int height;
		public float Camerax;
		public float CameraY;
		public float startAtX;
		public float startAtY;
	}

	public enum MSG{
		CLOUDS,
		ATTACK,
		DEFEND,
		EYE,
		GOODJOB,
		TIMED,
		ALWAYS
	}

	/// <summary>
	/// Records the last hint step; ALWAYS means none has been shown yet.
	/// </summary>
	public MSG msg = MSG.ALWAYS;

	public Message message;
	public BigMessage big;
	public TutorialEnd tutorialEnd;
	/// <summary>
	/// Zero-based. finishedLevel stops raising it once it reaches 10.
	/// </summary>
	public int tutorialLevel;

	/// <summary>
	/// Indexed by level 0..9, and levels above 9 reuse index 9, so ten entries are needed.
	/// </summary>
	public GameObject[] borders;

	void Start ()
	{
		game = gameObject.GetComponent<GameManager> ();
		hideMessage (MSG.ALWAYS);
		big.panel.SetActive(false);
		tutorialEnd.panel.SetActive(false);
	}
	
	void Update ()
	{
	}

	public void startTutorial ()
	{
		if (isGoogleVersion) {
			hideTut();
		} else {
			hideTut();
		}
		disableAllBorders ();

		// Level 0 pauses play behind the big intro panel; hideBigTutorial resumes it.
		if (tutorialLevel == 0) {
			message.panel.SetActive (false);
			big.panel.SetActive (true);
			game.gameState = GameManager.STATE.PAUSE;
			// Each level adds a row and column while the start offsets shrink by 25 on x and 28 on
			// y, e.g. level 1 is 4x4 at (125,222) and level 2 is 5x5 at (100,194). Caves appear
			// from level 4 on.
			smallLevel (3, 3,   150, 250, new Vector2 (1,1), false);
			borders [0].SetActive (true);
		} else if (tutorialLevel == 1) {
			// This shows only if msg is still EYE, meaning level 0's chain finished.
			showGoodJob();
			smallLevel (4, 4,   125, 222, new Vector2 (2,2), false);
			borders [1].SetActive (true);
		} else if (tutorialLevel == 2) {
			showTimedMessage();
			smallLevel (5, 5,   100, 194, new Vector2 (3,3), false);
			borders [2].SetActive (true);	
		} else if (tutorialLevel == 3) {
			showTimedMessage();
			smallLevel (6, 6,    75, 166, new Vector2 (4,4), false);
			borders [3].SetActive (true);
		} else if (tutorialLevel == 4) {
			showTimedMessage();
			smallLevel (7, 7,    50, 138, new Vector2 (5,6), true);
			borders [4].SetActive (true);
		} else if (tutorialLevel == 5) {
			showTimedMessage();
			smallLevel (8, 8,    25, 110, new Vector2 (6,8), true);
			borders [5].SetActive (true);
		} else if (tutorialLevel == 6) {
			showTimedMessage();
			smallLevel (9, 9,     0, 82, new Vector2 (8,12), true);
			borders [6].SetActive (true);
		} else if (tutorialLevel == 7) {
			showTimedMessage();
			smallLevel (9, 10,    0, 54, new Vector2 (10,14), true);
			borders [7].SetActive (true);
		} else if (tutorialLevel == 8) {
			showTimedMessage();
			smallLevel (9, 11,    0, 26, new Vector2 (12,16), true);
			borders [8].SetActive (true);
		}else if (tutorialLevel == 9) {
			showTimedMessage();
			smallLevel (9, 12,    0,  0, new Vector2 (14,18), true);
			borders [9].SetActive (true);
		}else {
			// Level 10 reuses level 9's grid with a wider enemy range.
			smallLevel (9, 12,    0,  0, new Vector2 (16,20), true);
			borders [9].SetActive (true);
		}
	}

	public void finishedLevel () //called from ui button
	{
		// Finishing level index 4, the fifth level, opens the end-of-tutorial panel.
		if (tutorialLevel == 4) {
			tutorialEnd.panel.SetActive (true);
		}

		// The level tops out at 10, so later plays keep using the final else branch.
		if (tutorialLevel <= 9) {
			tutorialLevel++;
		}
	}

	public void disableAllBorders ()
	{
		foreach (GameObject darkenLevel in borders) {
			darkenLevel.SetActive (false);
		}
	}

	public void showSwipe ()
	{
		if (tutorialLevel != 0)
			return;

		// The swipe hint shows only once, before any other hint.
		if (msg != MSG.ALWAYS) {
						return;
		}
		message.panel.SetActive (true);
		message.message.text = "Drag to dive through clouds";
		msg = MSG.CLOUDS;
	}
	public void showAttack ()
	{
		if (tutorialLevel != 0)
			return;

		if (msg != MSG.CLOUDS) {
			return;
		}
		message.message.text = "Tap an enemy to attack until they are destroyed";
		message.panel.SetActive (true);
		msg = MSG.ATTACK;
	}
	public void showEye()
	{
		if (tutorialLevel != 0)
						return;
		if (msg != MSG.ATTACK) {
						return;
				}
		message.message.text = "You found your eye!\nNow find the smokesignal";
		message.panel.SetActive (true);
		msg = MSG.EYE;
	}
	public void showGoodJob(){
		if (tutorialLevel != 1)
			return;
		if (msg != MSG.EYE) {
						return;
				}
		message.message.text = "Good Job!\n You rescued a whelp";
		message.panel.SetActive (true);
		msg = MSG.GOODJOB;
	}

	public void showTimedMessage(){
		// msg becomes TIMED before any text is chosen, so the earlier hints' guards fail from here
		// on.
		msg = MSG.TIMED;

		if (tutorialLevel == 1){
			StartCoroutine(ShowMessageForDuration("Rescue 5 whelps to finish the tutorial"));
		}
		if (tutorialLevel == 2){
			StartCoroutine(ShowMessageForDuration("Revealed enemies attack when you're near"));
		}
		if (tutorialLevel == 3){
			StartCoroutine(ShowMessageForDuration("Recover in a cave to heal"));
		}
		if (tutorialLevel == 4){
		}
		if (tutorialLevel == 5){
		}
		if (tutorialLevel == 6){
		}
		if (tutorialLevel == 7){
		}
		if(tutorialLevel == 8){
		}
	}

	public void hideBigTutorial ()
	{
		big.panel.SetActive (false);
		message.panel.SetActive (true);
		// Resuming play here undoes the pause set for level 0.
		game.gameState = GameManager.STATE.PLAY;
		showSwipe ();
	}

	public void hideEndTutorial(){
		tutorialEnd.panel.SetActive (false);
	}

	public void hideMessage(MSG mess){

		// The panel hides only when the dismissed step is current or ALWAYS is passed. For
		// example, hideMessage(CLOUDS) with msg CLOUDS hides the panel, then showAttack moves msg
		// to ATTACK.
		if(msg == mess || mess == MSG.ALWAYS){
			message.panel.SetActive (false); //hide message
			if(mess == MSG.GOODJOB)
				showTimedMessage();
		}

		// showAttack checks msg itself, so calling it even after a mismatch is harmless.
		if(mess == MSG.CLOUDS){
			showAttack ();//TUTORIAL then show attack message
		}

	}

	public void smallLevel (int width, int height, int startx, int startY, Vector2 enemyRange, bool caves)
	{		
		game.grid.gridWidth = width;
		game.grid.gridHeight = height;
		game.grid.enemyRange = enemyRange;
		game.grid.startAtX = startx;
		game.grid.startAtY = startY;
		game.tile.caveAllowed = caves;
		// The grid settings must be assigned before this call builds the grid.
		game.grid.CreategridMultiPass ();
				
		game.clouds.gridWidth = width;
		game.clouds.gridHeight = height;
		game.clouds.startAtX = startx;
		game.clouds.startAtY = startY;
		// The cloud grid gets the same size and offsets, so each cloud sits over the matching
		// cell.
		game.clouds.Creategrid ();
		
		
	}

	/// <summary>
	/// The string parameter shadows the msg field, so the hint state stays untouched. The panel
	/// hides after 3 s regardless of what it shows by then.
	/// </summary>
	IEnumerator ShowMessageForDuration(string msg){
		yield return new WaitForSeconds(.5f);
		message.message.text = msg;
		message.panel.SetActive (true);
		yield return new WaitForSeconds(3);
		message.panel.SetActive(false);
	}
}
