/*
 * Fills its texts from an Upgrade. On buy, it charges the loot and dragon cost through
 * GameManager, raises the upgrade's level, counts a BUY_UPGRADE mission step and has the
 * GuiManager reload the lair. setUpgrade must run before buy.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One upgrade in the lair, with the button that buys its next level.
/// </summary>
public class UpgradeRow : MonoBehaviour {
	public Text title;
	public Text description;
	public Text cost;
	public Text chance;
	public Button buyButton;

	GuiManager gui;
	Upgrade upgrade;

	public void setUpgrade(GuiManager gui, Upgrade upgrade) {
		this.gui = gui;
		this.upgrade = upgrade;
		title.text = upgrade.getTitle();
		description.text = upgrade.getDescription();
		cost.text = upgrade.getCost();
		chance.text = upgrade.getChance();
		buyButton.interactable = gui.game.canAfford(upgrade.actualLootCost(), upgrade.actualDragonCost());
	}

	public void buy() {
		// Checked again because the button state dates from setUpgrade and a call can bypass it.
		// An unaffordable buy does nothing.
		if (!gui.game.canAfford(upgrade.actualLootCost(), upgrade.actualDragonCost())) {
			return;
		}
		gui.game.spend(upgrade.actualLootCost(), upgrade.actualDragonCost());
		upgrade.level++;
		gui.game.mission.missionProgress(MissionManager.GOAL.BUY_UPGRADE, 1);
		gui.loadLairUpgrades();
	}
}
