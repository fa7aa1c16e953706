/*
 * Overlay helpers for the tutorial: dimming the screen, showing text with dragon names filled in,
 * and hiding the overlay again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public partial class TutorialManager : MonoBehaviour {

	public Image tutImg;
	public Image tutTextBg;
	public Text tutText;
	public List<string> tutorialText;
	
	public int tutorialIndex;
	
	private bool isGoogleVersion = true;

	void Awake() {
		game = gameObject.GetComponent<GameManager>();
	}

#region PRIVATEFUNCTIONS
	void hideTut () {
		hideTutBg();
		foreach(Transform child in tutImg.transform)  {
			child.gameObject.SetActive(false);
		}
		enableTouch();
	}

	void enableTouch() {
		// With raycastTarget off, touches pass through the overlay image to the game below.
		tutImg.raycastTarget = false;
		tutText.gameObject.transform.parent.gameObject.SetActive(false);
	}
	
	void showTutBg() {
		tutImg.gameObject.SetActive(true);
		tutTextBg.gameObject.SetActive(true);
		tutImg.GetComponent<Image>().color = new Color(0.0f, 0.0f, 0.0f, 0.5f);
	}
	
	void hideTutBg() {
		// Sets alpha to 0 but leaves the image active, so it stays in place without being visible.
		tutImg.GetComponent<Image>().color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
	}
	
	void displayText(string txt) {
		tutText.transform.parent.gameObject.SetActive(true);
		// "<>" becomes the main dragon's name and "[]" becomes the helper's name.
		string tok = txt.Replace("<>", game.dragon.dragons[0].getName());
		tok = tok.Replace("[]", game.dragon.dragons[1].getName());
		tutText.text = tok;
	}
#endregion
}
