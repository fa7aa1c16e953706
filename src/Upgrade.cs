/*
 * Describes one purchasable upgrade whose costs double with each level: actualLootCost is costLoot
 * times 2 to the level, so 1000 at level 2 costs 4000, and getCost formats the dragon and loot
 * parts for display.
 */
using UnityEngine;
using System;

[Serializable]
public class Upgrade {
    public string title;
    public string description;
    public int costDragons;
    public int costLoot;
    public int level;


    public string getTitle()
    {
        return title;
    }

    public string getDescription()
    {
        return description;
    }

    public string getCost()
    {
        int loot = actualLootCost();
        int dragons = actualDragonCost();
        string cost = string.Empty;
        // Zero parts are left out, a newline appears only when both are present, and a free
        // upgrade yields an empty string.
        if (dragons > 0)
        {
            cost += dragons + " dragons";
        }

        if (dragons > 0 && loot > 0)
        {
            cost += "\n";
        }

        if (loot > 0)
        {
            cost += loot + " loot";
        }
        return cost;
    }

    public string getChance()
    {
        return (level * 5) + "% chance";
    }

    public int actualLootCost() {
        return (int)Math.Round(costLoot * Math.Pow(2, level), MidpointRounding.AwayFromZero);
    }

    public int actualDragonCost()
    {
        return (int)Math.Round(costDragons * Math.Pow(2, level), MidpointRounding.AwayFromZero);
    }
}
