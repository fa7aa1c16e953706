using UnityEngine;

public class Cloud : Interactable {

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}
}
