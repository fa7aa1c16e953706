using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// A number or an ability's name that floats up from a dragon bar and is gone after a second.
/// </summary>
public class DamageToast : MonoBehaviour {
	public Text text;

	public void toast(string modifier, string value) {
		text.text = modifier + value;
		floatUp();
	}

	public void toastAbility(string value) {
		text.text = value;
		floatUp();
	}

	void floatUp() {
		Vector3 to = transform.localPosition;
		to.y += 50;
		LeanTween.moveLocal(gameObject, to, 1);
		StartCoroutine(destroyIt(1));
	}

	IEnumerator destroyIt(float duration) {
		yield return new WaitForSeconds(duration);
		Destroy(gameObject);
	}
}
