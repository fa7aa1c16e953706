using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// A dragon's health bar in the game screen, with the root its damage toasts float from and, for
/// the helper, the timer bar of its next action.
/// </summary>
public class DragonBar : MonoBehaviour {
	public Text health;
	public RectTransform healthBar;
	public Image flash;
	public Transform toastRoot;
	public RectTransform speedBar;

	public void setForDragon(Dragon dragon) {
		gameObject.SetActive(dragon.isInGame);
		health.text = "" + dragon.currentHealth;

		Rect rect = healthBar.rect;
		rect.width = (float)(dragon.currentHealth / dragon.getMaxHealth()) * 100f;
		if (rect.width < 0) rect.width = 0;
		// Percent to pixels of the parent width, as MissionBar sizes its progress.
		rect.width = rect.width * (healthBar.parent.GetComponent<RectTransform>().rect.width / 100);
		healthBar.sizeDelta = new Vector2(rect.width, rect.height);
	}

	public void flashDamage() {
		StartCoroutine(flashRed());
	}

	IEnumerator flashRed() {
		flash.color = new Color(1.0f, 0.0f, 0.0f, 0.5f);
		yield return new WaitForSeconds(0.2f);
		flash.color = new Color(1.0f, 0.0f, 0.0f, 0.0f);
	}
}
