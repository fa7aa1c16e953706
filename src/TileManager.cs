/*
 * Fills grid cells with building, cave or goal prefabs, and records where the eye and goal sit.
 * placeBuilding and placeGoal each instantiate a prefab, parent it under the grid root, scale it,
 * and position it from the grid's start offsets and cell size before storing it in game.grid.grid.
 * placeBuilding also adds the cell to locations, which setEye later draws from to hand the eye to
 * one Attackable. reset clears the cave cap and the locations list for a fresh layout. foundEye
 * and showSmoke rely on eyeX/eyeY, which only placeGoal sets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TileManager : MonoBehaviour
{

	/// <summary>
	/// Caps caves at one per layout. reset sets it back to zero.
	/// </summary>
	public int caveCount;
	[HideInInspector]
	public GameManager game;

	public List<GameObject> buildings;
	public List<GameObject> caves;
	/// <summary>
	/// Holds every building and cave placed since the last reset, but not the goal.
	/// </summary>
	public List<GameObject> locations = new List<GameObject>();
	public GameObject goal;

	/// <summary>
	/// These are the grid coordinates of the goal cell, as written by placeGoal.
	/// </summary>
	public int eyeX;
	public int eyeY;

	private ParticleSystem goalSystem;

	public bool caveForced = false;
	/// <summary>
	/// smallLevel in the tutorial switches this per level.
	/// </summary>
	public bool caveAllowed = true;
	// Use this for initialization
	void Awake(){
		game = gameObject.GetComponent<GameManager> ();
	}

	void Start ()
	{	
		reset ();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void reset(){
		locations = new List<GameObject>(); 
		caveCount = 0;
	}

	public void placeBuilding (int i, int j)
	{
		GameObject cell;
   
		// Random.Range(0,100) yields 0..99, so while caves are allowed and none exists yet, each
		// call has a 30% chance of a cave. After the first cave, every later cell is a building.
		if(caveAllowed && Random.Range (0, 100) < 30 && caveCount<1) {
			cell = Instantiate (caves [Random.Range (0, caves.Count)], new Vector3 (0, 0, 0), Quaternion.Euler (new Vector3 (0, 180, 0)));
			caveCount++;
			// Caves are initialised with 90..109 and buildings with 20..59, because the integer
			// upper bound is exclusive.
			cell.GetComponent<Interactable>().initBuilding (Random.Range (90, 110));
			game.analytics.caveSpawned();
		} else {
			cell = Instantiate (buildings [Random.Range (0, buildings.Count)], new Vector3 (0, 0, 0), Quaternion.Euler (new Vector3 (0, 180, 0)));
			cell.GetComponent<Interactable>().initBuilding (Random.Range (20, 60));
			game.analytics.EnemySpawned();
		}
		locations.Add (cell);
		cell.transform.parent = game.grid.gridRoot;
		// The name joins i and j with no separator, so i=3, j=4 gives "34".
		cell.name = "" + i + j;
		cell.GetComponent<Interactable>().gridSpot = new Vector2 (i,j);
		cell.transform.localScale = new Vector3(game.grid.cell_scale_w,game.grid.cell_scale_w,game.grid.cell_scale_h);
 
		Vector3 pos = new Vector3 ();
		// For example, with startAtX 100, cell_width 50 and i=2, the cell's x is 200.
		pos.x = game.grid.startAtX + (i * game.grid.cell_width);
		pos.y = game.grid.height;
		pos.z = game.grid.startAtY + (j * game.grid.cell_height);
 
		cell.transform.localPosition = pos;

		if(cell.GetComponent<Attackable>())
		{
			// Every placed cell starts without the eye; setEye assigns it afterwards.
			cell.GetComponent<Attackable>().hasEye = false;
		}
 
		game.grid.grid[i,j] = cell;
	}

	public void placeGoal(int i, int j){
		GameObject cell = Instantiate (goal, new Vector3 (0, 0, 0), Quaternion.Euler (new Vector3 (0, 180, 0)));
		cell.transform.parent = game.grid.gridRoot;
		cell.name = "goal";
		cell.transform.localScale = new Vector3(game.grid.cell_scale_w,game.grid.cell_scale_w,game.grid.cell_scale_h);
		cell.GetComponent<Interactable>().gridSpot = new Vector2 (i,j);
		Vector3 pos = new Vector3 ();
		pos.x = game.grid.startAtX + (i * game.grid.cell_width);
		// The extra unit lifts the goal slightly above the building height.
		pos.y = game.grid.height+1;
		pos.z = game.grid.startAtY + (j * game.grid.cell_height);

		cell.transform.localPosition = pos;

		cell.GetComponent<Goal> ().tile = this;
		eyeX = i;
		eyeY = j;
		game.grid.grid [i, j] = cell;
	}

	public void setEye(){
		bool set = false;
		// Draws random indices, repeats allowed, until one holds an Attackable. This requires
		// locations to contain at least one.
		while (!set) {//make sure we have an attackable
			int l = Random.Range (0, locations.Count);
			if(locations[l].GetComponent<Attackable>()){
				locations [l].GetComponent<Attackable> ().hasEye = true;
				set = true;
			}
		}
	}

	public void foundEye(Vector3 at){
		StartCoroutine (showEye (game.gui.gameplay.eyeFound.GetComponent<RectTransform>()));

		game.eyeFound = true;
		game.grid.grid[eyeX,eyeY].GetComponent<Goal>().foundEye ();
	
		// The fast-find mission goal advances only if the KILLALL per-level progress is exactly 1
		// when the eye is found.
		if (game.achieve.perLevel [AchievementManager.Achieve.KILLALL].progress == 1) {
			game.mission.missionProgress(MissionManager.GOAL.FOUNDEYE_FAST);
		}
	}

	public void showSmoke(){
		
			// Each call creates a new system. goalSystem keeps only the latest, so hideSmoke stops
			// that one alone.
			goalSystem = Instantiate (game.parts.goal, new Vector3(0,0,0), Quaternion.Euler (new Vector3 (0,0,0)));
			goalSystem.transform.parent = this.transform;
			goalSystem.name = "goal";
			Vector3 pos = new Vector3 ();
			pos.x = game.grid.startAtX + (eyeX * game.grid.cell_width);
			pos.y = 0;
			// This is placed relative to this object rather than the grid root, at height 0.
			pos.z = game.grid.startAtY + (eyeY * game.grid.cell_height);

			goalSystem.transform.localPosition = pos;
			goalSystem.Play();

	}

	public void hideSmoke(){
		if (goalSystem != null) { 
			goalSystem.Stop ();
		}
	}

	public IEnumerator showEye (RectTransform obj)
	{
		// Drops the panel 200 units, enlarges it to 3x over 0.5 s, then after 0.5 s moves it back
		// and shrinks it to 1x over 1 s. The coroutine ends after 1 s while the tweens finish on
		// their own.
		Vector2 popEye = obj.localPosition;
		popEye.y += -200;
		obj.transform.localPosition = popEye;
		obj.gameObject.SetActive (true); 
				LeanTween.scale (obj, new Vector3 (3, 3, 3), .5f);
				popEye.y += 200;
				LeanTween.moveLocal (obj.gameObject, popEye, 1).setDelay (.5f);
				LeanTween.scale (obj, new Vector3 (1, 1, 1), 1).setDelay (.5f);	

		yield return new WaitForSeconds (1);
	}
}
