/*
 * Turns pointer input into play actions on the grid. A press on a building starts a timed combat
 * exchange, a press on the goal ends the level once the eye is found, and holding over clouds
 * clears them. Clearing a cloud reveals the cell beneath and at once lets each living, revealed
 * Interactable in the 3x3 block around it act. combat orders the dragon's strike and the
 * counterattack by comparing attack speeds. inCombat counts running combat coroutines and blocks
 * all input while activeAllowedCombats of them are in flight.
 */
using UnityEngine;
using System.Collections;

public class TouchManager : MonoBehaviour
{
	/// <summary>
	/// These single-layer bitmasks are static, so they are shared by every instance, and setMasks
	/// fills them in Start.
	/// </summary>
	public static int cloudMask;
	public static int groundMask;
	public static int buildingMask;
	public static int goalMask;	
	public int activeAllowedCombats = 3;

	/// <summary>
	/// Update and raycastGoal share these fields, and each raycast overwrites hit.
	/// </summary>
	RaycastHit hit;
	Ray ray;
	int inCombat;

	[HideInInspector]
	public GameManager game;

	void Awake(){
		game = gameObject.GetComponent<GameManager> ();
		inCombat = 0;
	}

	void Start ()
	{
		setMasks ();
	}

	void Update ()
	{
		if (game.gameState!= GameManager.STATE.PLAY)
			return;

		// Returning here also skips the cloud check below, so no clouds clear while the cap is
		// reached.
		if (inCombat >= activeAllowedCombats)
			return;

		// GetButtonDown fires once per press. GetButton below fires on every held frame, so
		// dragging clears clouds continuously.
		if (Input.GetButtonDown ("Fire1")) {

			ray = Camera.main.ScreenPointToRay (Input.mousePosition);

			if (Physics.Raycast (ray, out hit, 1000f, buildingMask)) {
				// Grid coordinates come from the hit object's Interactable, not from the hit
				// point.
				Vector2 gridhit = getGridFromTransform (hit.transform);
				if (game.grid.grid [(int)gridhit.x, (int)gridhit.y].GetComponent<Interactable> () && 
					game.grid.grid [(int)gridhit.x, (int)gridhit.y].GetComponent<Interactable> ().alive) {

					// A target with no Attackable counts as speed 0, so any dragon speed above 0
					// strikes first.
					double at = 0;
					if (hit.transform.gameObject.GetComponent<Attackable> ()) {
						at = hit.transform.gameObject.GetComponent<Attackable> ().getAttackSpeed ();
					}
					// Touch input always fights as dragon index 0.
					StartCoroutine (combat (gridhit, at, 0));
				}
			} 
			if (raycastGoal (ray)) {
				Goal g = game.grid.grid [game.tile.eyeX, game.tile.eyeY].GetComponent<Goal> ();
				if (g.visible && g.eyeFound) {

					game.tutorial.hideMessage(TutorialManager.MSG.EYE);
					game.endGame (true);
				}
			}
		}
		
		if (Input.GetButton ("Fire1")) {
			ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			if (Physics.Raycast (ray, out hit, 1000f, cloudMask)) {
				popCloud (hit.transform, 0);

			}
		}
	}

	public void setMasks(){
		// Each mask sets the bit for the named layer's index; for example, layer 8 gives 256.
		cloudMask = 1 << LayerMask.NameToLayer ("cloud");
		groundMask = 1 << LayerMask.NameToLayer ("ground");
		buildingMask = 1 << LayerMask.NameToLayer ("building");
		goalMask = 1 << LayerMask.NameToLayer ("goal");
	}

	public void popCloud(int hitX, int hitY, int dragonIndex){
		// Neighbour calls can step off the grid or reach cells already cleared, so those are dropped here.
		if (hitX < 0 || hitX >= game.grid.gridWidth || hitY < 0 || hitY >= game.grid.gridHeight || !game.clouds.grid [hitX, hitY].activeSelf) {
						return;
		}
		game.tutorial.hideMessage(TutorialManager.MSG.CLOUDS);
		game.tutorial.hideMessage (TutorialManager.MSG.GOODJOB);
		game.analytics.cloudCleared ();
		game.mission.missionProgress (MissionManager.GOAL.CLOUD_CLEARED);

		// The cloud grid is indexed with the same coordinates as the building grid.
		game.clouds.grid [hitX, hitY].gameObject.SetActive (false);
		game.parts.popCloud (game.grid.grid[hitX, hitY].transform.position);
		game.sounds.playPopCloud ();//play cloud pop sound effect 
	
		if(game.grid.grid [hitX, hitY].GetComponent<Interactable> ()){
			game.grid.grid [hitX, hitY].GetComponent<Interactable> ().visible = true;
		}
		if(game.grid.grid [hitX, hitY].GetComponent<Goal> ()){
			game.grid.grid [hitX, hitY].GetComponent<Goal> ().makeVisible();
		}
		// This runs after visible is set, so the centre cell itself can pass haveBuildingHit's
		// visibility check.
		raycastGroundGridForTakingDamage (new Vector2 (hitX, hitY), dragonIndex);
		// The counter rises once per cleared cell, including neighbours cleared by Strong Wings.
		game.currentGame.cloudsCleared += 1;
	}

	public void popCloud(Transform target, int dragonIndex){
		// target must carry an Interactable for the grid lookup.
		Vector2 gridhit = getGridFromTransform (target);
		int hitX = (int)gridhit.x;
		int hitY = (int)gridhit.y;

		popCloud (hitX, hitY, dragonIndex);

		// With Strong Wings the eight neighbours are cleared as well; each of those still under a
		// cloud triggers its own damage pass.
		if (game.dragon.getClearBlock (dragonIndex)) {
			game.gui.toastAbility(dragonIndex,"Strong Wings");
			popCloud (hitX-1,hitY-1, dragonIndex);
			popCloud (hitX-1,hitY, dragonIndex);
			popCloud (hitX-1,hitY+1, dragonIndex);
			popCloud (hitX,hitY-1, dragonIndex);
			popCloud (hitX,hitY+1, dragonIndex);
			popCloud (hitX+1,hitY-1, dragonIndex);
			popCloud (hitX+1,hitY, dragonIndex);
			popCloud (hitX+1,hitY+1, dragonIndex);
		}
	}

	bool raycastGoal(Ray ray){
		// A goal hit only counts once the eye has been found.
		if(Physics.Raycast (ray, out hit, 1000f, goalMask) && game.eyeFound){
			return true;
		}
		return false;
	}


	/// <summary>
	/// Carries out the dragon's strike: the centre cell reacts. If the centre is Attackable and
	/// Deep Breath applies, the Attackables in the eight neighbouring cells react too.
	/// </summary>
	void raycastGroundForDealingDamage (Vector2 gridhit, int dragonIndex)
	{
		int hitX = (int)gridhit.x;
		int hitY = (int)gridhit.y;
		if (game.grid.grid [hitX, hitY].GetComponent<Interactable> ()) {
			game.grid.grid [hitX, hitY].GetComponent<Interactable> ().react (game.parts, game, dragonIndex);
		}

		// Deep Breath spreads only from an attackable centre.
		if (!game.grid.grid [hitX, hitY].GetComponent<Attackable> ())
						return;

		if (game.dragon.getStrikeBlock (dragonIndex)) {
			game.gui.toastAbility(dragonIndex,"Deep Breath");
			hitBuilding (hitX-1, hitY-1, dragonIndex);
			hitBuilding (hitX-1, hitY, dragonIndex);
			hitBuilding (hitX-1, hitY+1, dragonIndex);
			hitBuilding (hitX, hitY-1, dragonIndex);
			hitBuilding (hitX, hitY+1, dragonIndex);
			hitBuilding (hitX+1, hitY-1, dragonIndex);
			hitBuilding (hitX+1, hitY, dragonIndex);
			hitBuilding (hitX+1, hitY+1, dragonIndex);
		}
	}

	public Vector2 getGridFromTransform(Transform transform){
		return transform.gameObject.GetComponent<Interactable>().gridSpot;
	}
  
	/// <summary>
	/// Runs the counterattack over all nine cells, including the centre. Each in-bounds cell whose
	/// Interactable is alive and visible acts once, so cells still under cloud stay silent.
	/// </summary>
	void raycastGroundGridForTakingDamage (Vector2 gridhit, int dragonIndex)
	{

		int hitX = (int)gridhit.x;
		int hitY = (int)gridhit.y;
		haveBuildingHit (hitX - 1, hitY - 1, dragonIndex);
		haveBuildingHit (hitX - 1, hitY, dragonIndex);
		haveBuildingHit (hitX - 1, hitY + 1, dragonIndex);
		haveBuildingHit (hitX, hitY - 1, dragonIndex);
		haveBuildingHit (hitX, hitY, dragonIndex);
		haveBuildingHit (hitX, hitY + 1, dragonIndex);
		haveBuildingHit (hitX + 1, hitY - 1, dragonIndex);
		haveBuildingHit (hitX + 1, hitY, dragonIndex);
		haveBuildingHit (hitX + 1, hitY + 1, dragonIndex);
	}

	public void haveBuildingHit(int x, int y, int dragonIndex){
		if (x < 0 || x >= game.grid.gridWidth || y < 0 || y >= game.grid.gridHeight) {
			return;
		}

		GameObject cell = game.grid.grid [x, y];
		if (cell.GetComponent<Interactable> () && cell.GetComponent<Interactable> ().alive && cell.GetComponent<Interactable> ().visible) {
			cell.GetComponent<Interactable>().act(game.parts, game, dragonIndex);					
			game.gui.updateGameplayGUI();
		}
	}

	/// <summary>
	/// Unlike haveBuildingHit, this checks neither alive nor visible; only the presence of
	/// Attackable matters.
	/// </summary>
	public void hitBuilding(int x, int y, int dragonIndex){
		if (x < 0 || x >= game.grid.gridWidth || y < 0 || y >= game.grid.gridHeight) {
						return;
				}
		if (game.grid.grid [x, y].GetComponent<Attackable> ()) {
			game.grid.grid [x, y].GetComponent<Attackable> ().react (game.parts, game, dragonIndex);
		}
	}
	/// <summary>
	/// For example, with dragon speed 1.2 against a building's 1.0, the dragon strikes, then 0.4 s
	/// later the neighbourhood strikes back. On a tie or a slower dragon the order flips. inCombat
	/// drops only after the second pass, so the cap covers the whole exchange.
	/// </summary>
	public IEnumerator combat(Vector2 hitat, double buildingAttackSpeed, int dragonIndex)
	{
		inCombat++;
		if(game.dragon.getAttackSpeed(dragonIndex)>buildingAttackSpeed){
				raycastGroundForDealingDamage (hitat, dragonIndex); 
				yield return new WaitForSeconds(.4f);
				raycastGroundGridForTakingDamage (hitat, dragonIndex);
		}
		else{
				raycastGroundGridForTakingDamage (hitat, dragonIndex); 
				yield return new WaitForSeconds(.4f);
				raycastGroundForDealingDamage (hitat, dragonIndex);
		}
		inCombat--;
		game.gui.updateGameplayGUI ();
		yield return new WaitForSeconds(.4f);
	}
}
