/*
 * Base behaviour for grid objects: act and react default to doing nothing, initBuilding makes an
 * object alive at full health, and ready requires it to be both visible and alive. Start hides
 * every object until something sets visible.
 */
using UnityEngine;

public abstract class Interactable : MonoBehaviour {

    public bool alive;
    public double health = 1;
    public double maxHealth;
    public GameObject healthbar;

    public bool visible;
    public Vector2 gridSpot;

	// Use this for initialization
	void Start () {
        visible = false;
	}

    public virtual void act(ParticleManager part, GameManager game, int dragonIndex)
    {

    }

    public virtual void react(ParticleManager part, GameManager game, int dragonIndex) {

    }

    public bool ready() {
        return visible && alive;
    }

    public virtual void initBuilding(double max) {
        alive = true;
        maxHealth = max;
        health = maxHealth;
        setHealthBar();
    }

    protected void setHealthBar() {
        if (healthbar == null) {
            return;
        }
        // Health as a percent of max becomes the bar width, e.g. 25 of 50 gives 50 by 20; only an
        // exact 0 hides the bar and its healthborder.
        float hp = (float)((health / maxHealth) * 100f);
        if (hp == 0) {
            healthbar.transform.parent.gameObject.SetActive(false);
            healthbar.transform.parent.parent.FindChild("healthborder").gameObject.SetActive(false);
        }
        else {
            healthbar.GetComponent<RectTransform>().sizeDelta = new Vector2(hp, 20f);
        }
    }

}
