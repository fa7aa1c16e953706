/*
 * Builds a random level: it fills an integer grid with prefab indexes, marks one goal cell and a
 * random number of building cells with codes above the prefab range, then creates tile objects or
 * passes goal and building cells to TileManager, and finishes with setEye. It calls
 * game.tile.reset first, so it expects Awake to have set game.
 */
using UnityEngine;
using System.Collections.Generic;

public class GridBuilder : MonoBehaviour {
	public List<GameObject> prefabs;
	public int gridWidth;
	public int gridHeight;
	public int cell_width;
	public int cell_height;
	public float cell_scale_w;
	public float cell_scale_h;
	public int startAtX;
	public int startAtY;
	public float height;
	public float depthoffset = 0.1f;

	public Vector2 enemyRange = new Vector2(16f, 20f);

	public Transform gridRoot;

	public GameObject[,] grid;

	[HideInInspector]
	public GameManager game;

	public void Awake() {
		game = gameObject.GetComponent<GameManager>();
	}

	public void CreategridMultiPass() {
		game.tile.reset();

		// Local codes: 0 to prefabs.Count-1 are tile prefabs, prefabs.Count is the goal,
		// prefabs.Count+1 is a building.
		int [,]grid = new int[gridWidth, gridHeight];

		for (int i=0; i<gridWidth; i++) {
			for (int j=0; j<gridHeight; j++) {
				grid[i,j] = Random.Range(0, prefabs.Count);
			}
		}
		int rGoal = 1;
		int rIntoi, rIntoj;
		while (rGoal>0) {
			rIntoi = Random.Range(0, gridWidth);
			rIntoj = Random.Range(0, gridHeight);
			// Only plain tile cells are overwritten, so the goal and buildings never land on each
			// other; the grid must hold more plain cells than one goal plus the enemy count, or
			// this search and the next never end.
			if (grid[rIntoi,rIntoj]<prefabs.Count) { 
				grid[rIntoi,rIntoj] = prefabs.Count;
				rGoal--;
			}
		}
		// Integer Random.Range excludes the upper bound, so the default range gives 16 to 19
		// buildings.
		int rEnemy = Random.Range((int)enemyRange.x, (int)enemyRange.y);
		while (rEnemy>0) {
			rIntoi = Random.Range(0, gridWidth);
			rIntoj = Random.Range(0, gridHeight);
			if (grid[rIntoi,rIntoj]<prefabs.Count) { 
				grid[rIntoi,rIntoj] = prefabs.Count+1;
				rEnemy--;
			}
		}

		int counter = 0;
		float curOff = depthoffset;
		this.grid = new GameObject[gridWidth, gridHeight];
		
		for (int i=0; i<gridWidth; i++) {
			for (int j=0; j<gridHeight; j++) {
				if (grid[i,j]<prefabs.Count) {
					placeATile(i,j,grid[i,j], counter, curOff);
				} else if (grid[i,j]==prefabs.Count) {
					game.tile.placeGoal(i,j);
				} else {
					game.tile.placeBuilding(i,j);
				}
				counter+=1;
			}
			// curOff is passed to placeATile by value, so every tile is placed at height +
			// depthoffset.
			curOff = depthoffset;
		}
		game.tile.setEye ();
	}

	private void placeATile(int i, int j, int randTarget, int counter, float curOff) {
		GameObject tile = Instantiate(prefabs[randTarget], new Vector3(0,0,0), Quaternion.Euler(new Vector3(0,180,0)));
		tile.transform.parent = gridRoot;
		tile.name = "_TILE_"+i+j+"_";
		tile.transform.localScale = new Vector3(cell_scale_w, this.transform.localScale.y, cell_scale_h);
		Vector3 pos = new Vector3();
		// With startAtX 0 and cell_width 2, column 3 is placed at x 6; rows use startAtY and
		// cell_height on z the same way.
		pos.x = startAtX+(i*cell_width);
		pos.y = height+curOff;
		pos.z = startAtY+(j*cell_height);
		tile.transform.localPosition = pos;

		curOff -= depthoffset;

		this.grid[i,j] = tile;
	}

}
