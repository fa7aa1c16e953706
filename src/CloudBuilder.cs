using UnityEngine;

/// <summary>
/// Covers the level with one cloud per cell, placed and scaled as GridBuilder places its tiles.
/// </summary>
public class CloudBuilder : MonoBehaviour {
	public GameObject cloud;
	public int gridWidth;
	public int gridHeight;
	public int startAtX;
	public int startAtY;
	public float height;

	public Transform cloudRoot;

	public GameObject[,] grid;

	[HideInInspector]
	public GameManager game;

	void Awake() {
		game = gameObject.GetComponent<GameManager>();
	}

	public void Creategrid() {
		grid = new GameObject[gridWidth, gridHeight];

		for (int i=0; i<gridWidth; i++) {
			for (int j=0; j<gridHeight; j++) {
				GameObject c = Instantiate(cloud, new Vector3(0,0,0), Quaternion.Euler(new Vector3(0,0,0)));
				c.transform.parent = cloudRoot;
				c.name = "_CLOUD_"+i+j+"_";
				c.transform.localScale = new Vector3(game.grid.cell_scale_w, game.grid.cell_scale_w, game.grid.cell_scale_h);
				Vector3 pos = new Vector3();
				pos.x = startAtX+(i*game.grid.cell_width);
				pos.y = height;
				pos.z = startAtY+(j*game.grid.cell_height);
				c.transform.localPosition = pos;
				// TouchManager finds the cell of a touched cloud through its gridSpot.
				c.GetComponent<Cloud>().gridSpot = new Vector2(i,j);
				grid[i,j] = c;
			}
		}
	}
}
