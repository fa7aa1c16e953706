using UnityEngine;

/// <summary>
/// Has no behaviour; the lair screen is driven by GuiManager.
/// </summary>
public class LairManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
