/*
 * Keeps three active missions drawn from a master list and advances those whose goal matches
 * events reported through missionProgress. On completion it pays their rewards and replaces them.
 * initMissions must run before setInitialMissions or getMission, since both index masterList by
 * the ids it assigns. Progress changes are queued as prog entries; Update starts one
 * showProgressToast coroutine per frame, which animates the shared toast panel. showMissions and
 * hideMissions switch between play and the mission screen through GuiManager and use the game
 * state to pick the way back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MissionManager : MonoBehaviour {

	/// <summary>
	/// Event kinds; missionProgress compares each key with the goals of the three active missions.
	/// </summary>
	public enum GOAL {
		DESTROYER_EARNED,
		ENEMY_KILLED,
		CLOUD_CLEARED,
		DRAGON_RECRUITED,
		FOUNDEYE_FAST,
		RESCUE_WHELPS,
		COLLECT_LOOT,
		NEW_GAMES,
		BUY_UPGRADE,
		ADVANCE_DRAGONS
	}

	[HideInInspector]
	public GameManager		game;
	[System.Serializable]   
	public class ProgressToast{
		public GameObject		panel;
		public RectTransform	progress;
		public Text				title;
		public ParticleSystem	zap;
	}
	public ProgressToast	toast;

	public MissionBar first, second, third;

	public List<Mission> masterList;
	public Mission firstMission, secondMission, thirdMission;



	/// <summary>
	/// One queued toast: the mission title and its completed fraction before and after a progress
	/// step.
	/// </summary>
	[System.Serializable]
	public class	prog{
		public string	title;
		public float	oldpercent, newpercent;
	}
	List<prog>				queue = new List<prog>();

	// Use this for initialization
	void Start () {
		// game is fetched here in Start, so missionProgress or showMissions called earlier would
		// find it unset.
		game = gameObject.GetComponent<GameManager>();
		toast.panel.SetActive(false);
		queue = new List<prog>();
	}
	
	// Update is called once per frame
	void Update () {
		// Takes the oldest entry each frame without waiting for the previous coroutine, so entries
		// queued together start on successive frames and share the same panel.
		if(queue.Count > 0){
			StartCoroutine(showProgressToast(queue[0]));
			queue.RemoveRange(0,1);
		}
	}

	public void showMissions(){
		// PLAY or PAUSE counts as being in a run: the grid and this object's children are hidden
		// and the state is set to PAUSE, which hideMissions later reads to return to play.
		bool wasPlaying = (game.gameState == GameManager.STATE.PLAY || game.gameState == GameManager.STATE.PAUSE);
		if(wasPlaying){
			game.gameState = GameManager.STATE.PAUSE;
			game.grid.gridRoot.gameObject.SetActive(false);
			foreach(Transform child in transform){
				child.gameObject.SetActive(false);
			}
		}
		
		updateMissionUI();
		game.gui.showMission();
	}
	
	/// <summary>
	/// Resumes play and restores the grid and children when the state shows a run; otherwise it
	/// returns to the main menu.
	/// </summary>
	public void hideMissions(){

		bool wasPlaying = (game.gameState == GameManager.STATE.PLAY || game.gameState == GameManager.STATE.PAUSE);
		if(wasPlaying){
			game.gameState = GameManager.STATE.PLAY;
			game.grid.gridRoot.gameObject.SetActive(true);
			foreach(Transform child in transform){
				child.gameObject.SetActive(true);
			}
			game.gui.showGamePlay();
		}
		else{
			game.gui.showMainMenu();
		}
	}


	/// <summary>
	/// Each of the three slots is checked once, in order, so a mission drawn into a slot is not
	/// advanced by the same call. A step from progress 2 to 3 with required 5 queues 0.4 to 0.6.
	/// Missions with fireAtEnd queue a toast only on the step that completes them.
	/// </summary>
	public void missionProgress(GOAL key, int value = 1){
		//check current missions
		//check all current missions for matches
		if(firstMission.goal == key){
			firstMission.progress += value;
			if(!firstMission.fireAtEnd){
				float oldpercent = (float)(firstMission.progress - value)/firstMission.required;
				float newpercent = (float)firstMission.progress/firstMission.required;
				queue.Add(new prog() {title=firstMission.title, oldpercent=oldpercent, newpercent=newpercent});
			}

			if(firstMission.progress >= firstMission.required){
				if(firstMission.fireAtEnd){
					float oldpercent = (float)(firstMission.progress - value)/firstMission.required;
					float newpercent = (float)firstMission.progress/firstMission.required;
					queue.Add(new prog() {title=firstMission.title, oldpercent=oldpercent, newpercent=newpercent});
				}

				// Completion pays loot through addLoot and adds whelps. It then replaces the slot
				// with a random master mission, passing the ids of the three current missions,
				// copied with a scalar from Random.Range(1,4), which is 1, 2 or 3.
				game.dragon.addLoot(0,firstMission.loot);
				game.welpsRescued += firstMission.whelps;
				
				firstMission = masterList.getRandom(new HashSet<int>{firstMission.id, secondMission.id, thirdMission.id}).copy(Random.Range(1,4));
			}
		}
		if(secondMission.goal == key){
			secondMission.progress += value;
			if(!secondMission.fireAtEnd){
				float oldpercent = (float)(secondMission.progress - value)/secondMission.required;
				float newpercent = (float)secondMission.progress/secondMission.required;
				queue.Add(new prog() {title=secondMission.title, oldpercent=oldpercent, newpercent=newpercent});
			}

			if(secondMission.progress >= secondMission.required){
				if(secondMission.fireAtEnd){
					float oldpercent = (float)(secondMission.progress - value)/secondMission.required;
					float newpercent = (float)secondMission.progress/secondMission.required;
					queue.Add(new prog() {title=secondMission.title, oldpercent=oldpercent, newpercent=newpercent});
				}
				game.dragon.addLoot(0,secondMission.loot);
				game.welpsRescued += secondMission.whelps;
				
				secondMission = masterList.getRandom(new HashSet<int>{firstMission.id, secondMission.id, thirdMission.id}).copy(Random.Range(1,4));
			}
		}
		if(thirdMission.goal == key){
			thirdMission.progress += value;
			if(!thirdMission.fireAtEnd){
				float oldpercent = (float)(thirdMission.progress - value)/thirdMission.required;
				float newpercent = (float)thirdMission.progress/thirdMission.required;
				queue.Add(new prog() {title=thirdMission.title, oldpercent=oldpercent, newpercent=newpercent});
			}

			if(thirdMission.progress >= thirdMission.required){
				if(thirdMission.fireAtEnd){
					float oldpercent = (float)(thirdMission.progress - value)/thirdMission.required;
					float newpercent = (float)thirdMission.progress/thirdMission.required;
					queue.Add(new prog() {title=thirdMission.title, oldpercent=oldpercent, newpercent=newpercent});
				}
				game.dragon.addLoot(0,thirdMission.loot);
				game.welpsRescued += thirdMission.whelps;
				
				thirdMission = masterList.getRandom(new HashSet<int>{firstMission.id, secondMission.id, thirdMission.id}).copy(Random.Range(1,4));
			}
		}
	}

	/// <summary>
	/// Rebuilds the catalogue; entries that set no goal or fireAtEnd here keep the Mission
	/// defaults.
	/// </summary>
	public void initMissions(){
		masterList = new List<Mission>();

		masterList.Add(new Mission(){
			title = "Destroy all enemies on a map",
			loot=1000, whelps=1, required=3, scalar=1
		});
		masterList.Add(new Mission(){
			title = "Find your eye in the first village",
			loot=1000, whelps=1, required=1, scalar=1, goal=GOAL.FOUNDEYE_FAST
		});
		masterList.Add(new Mission(){
			title = "Recruit companion dragon",
			loot=1000, whelps=2, required=1, scalar=1, goal=GOAL.DRAGON_RECRUITED
		});

		masterList.Add(new Mission(){
			title = "Destroy villages",
			loot=1000, whelps=2, required=30, fireAtEnd=true, scalar=1, goal=GOAL.ENEMY_KILLED
		});
		masterList.Add(new Mission(){
			title = "Clear clouds",
			loot=1000, whelps=2, required=300, fireAtEnd=true, scalar=1, goal=GOAL.CLOUD_CLEARED
		});
		masterList.Add(new Mission(){
			title = "Rescue Whelps",
			loot=1000, whelps=2, required=5, scalar=1, goal=GOAL.RESCUE_WHELPS
		});
		masterList.Add(new Mission(){
			title = "Begin Explorations",
			loot=1000, whelps=2, required=5, scalar=1, goal=GOAL.NEW_GAMES
		});
		masterList.Add(new Mission(){
			title = "Buy Upgrades",
			loot=1000, whelps=2, required=3, scalar=1, goal=GOAL.BUY_UPGRADE
		});
		masterList.Add(new Mission(){
			title = "Advance whelps into dragons",
			loot=1000, whelps=2, required=5, scalar=1, goal=GOAL.ADVANCE_DRAGONS
		});

		//lock these in
		for(int i=0; i<masterList.Count; i++){
			// Ids equal list positions, which setInitialMissions and getMission use as indices.
			masterList[i].id = i;
		}
	}

	/// <summary>
	/// Rebuilds a mission by id with a given scalar and progress, such as one restored from saved
	/// values.
	/// </summary>
	public Mission getMission(int id, int scalar, int progress){
		//getCopy
		Mission m = masterList[id].copy(scalar);
		m.progress = progress;

		Debug.Log("got mission: " + id + " with scale: " + scalar);

		return m;
	}

	/// <summary>
	/// Assigns catalogue entries 0, 2 and 1 only when the first mission's scalar is 0 and leaves
	/// missions already set in place. It then redraws the mission bars.
	/// </summary>
	public void setInitialMissions(){
		if(firstMission.scalar == 0){
			Debug.Log("setting initial mission");
			firstMission = masterList[0].copy(1);
			secondMission = masterList[2].copy(1);
			thirdMission = masterList[1].copy(1);
		}

		updateMissionUI();
	}

	public void updateMissionUI(){
		first.updateMission(firstMission);
		second.updateMission(secondMission);
		third.updateMission(thirdMission);
	}

	/// <summary>
	/// Timeline: the bar is set to the old fraction. After 0.5 seconds the panel opens and the bar
	/// grows for 1 second. When newpercent is exactly 1 the zap runs from 1.5 to 2.5 seconds, and
	/// the panel closes at 4.5 seconds.
	/// </summary>
	IEnumerator	showProgressToast(prog progress){
		float oldpercent = progress.oldpercent;
		float newpercent = progress.newpercent;

		//!update bar progress
		Rect rect = toast.progress.rect;
		// The starting width is the old fraction of the parent's width: 0.4 of 250 is 100.
		rect.width = oldpercent * toast.progress.transform.parent.GetComponent<RectTransform>().rect.width;
		toast.progress.sizeDelta =  new Vector2(rect.width, rect.height);

		yield return new WaitForSeconds(0.5f);

		rect = toast.progress.rect;
			// The target clamps newpercent to 0 to 100 percent before scaling: 0.6 with a 250-wide
			// parent gives 60, then 150, and a fraction of 1.2 caps at the full 250.
			rect.width = newpercent * 100;
		if(rect.width > 100) rect.width = 100;
		if(rect.width < 0) rect.width = 0;
		rect.width = rect.width * (toast.progress.transform.parent.GetComponent<RectTransform>().rect.width / 100);
		toast.title.text = progress.title;

		toast.panel.SetActive(true);

		//animate the progress			
		LeanTween.value(toast.progress.gameObject, toast.progress.rect.width, rect.width, 1).setOnUpdate(
			(float nw)=>{toast.progress.sizeDelta = new Vector2(nw, rect.height); });

		// While this second passes, the tween moves the bar from its current width to the target
		// and writes sizeDelta on each update.
		yield return new WaitForSeconds(1);

		//also show particle system if full
		if(newpercent == 1){
			toast.zap.Play();
		}

		yield return new WaitForSeconds(1);

		//stop particle system after some time
		if(newpercent == 1){
			toast.zap.Stop();
		}

		yield return new WaitForSeconds(2);

		toast.panel.SetActive(false);

		yield return new WaitForSeconds(1);
	}

}
