using UnityEngine;

/// <summary>
/// The smoke shows only once the eye is found and the goal is visible, triggered by whichever comes
/// last.
/// </summary>
public class Goal : Interactable {
    public bool eyeFound = false;
    public TileManager tile;

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}

    public void foundEye() {
        eyeFound = true;
        if (visible) {
            tile.showSmoke();
        }
    }

    public void makeVisible() {
        visible = true;
        if (eyeFound == true) {
            tile.showSmoke();
        }
    }
}
