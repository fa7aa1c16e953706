/*
 * Holds one dragon's stats and its eight upgrades as a serializable record. The constructor picks
 * base stats by index and creates every upgrade at level 0 with its base cost. The stat getters
 * derive live values from those bases plus a flat sanctuary bonus, sanctuaryDragons times
 * sanctuaryMultiplier, rounded to two places, so the manager passed in must have its game set
 * before they run. The boolean getters are dice rolls made afresh on each call.
 */
using UnityEngine;
using System;

[Serializable]
public class Dragon
{
    public double currentHealth;
    public bool isInGame;

    public string displayName;
    public double baseSpeed;
    double baseHealth;
    public double baseDamage;

    public DragonManager dragons;
    public long lastFireTime;
    public Upgrade IcyFreeze;
    public Upgrade Dodge;
    public Upgrade AttackBoost;
    public Upgrade DeepBreaths;
    public Upgrade SlowBurn;
    public Upgrade FirstStrike;
	public Upgrade MidasTouch;
	public Upgrade StrongWings;

    public int dragonIndex;

    public double sanctuaryMultiplier = 0.1;
    public float fireRate = 1.0f;
    public float boostFireRate = 0.6f;
    public int upgradeMultiplier = 5;


    public Dragon(DragonManager manager, int index)
    {
        dragons = manager;
        dragonIndex = index;
        // Index 0 gets the stronger set of stats; any other index, not just 1, gets the lighter
        // one.
        if (index == 0)
        {
            baseSpeed = 1;
            baseHealth = 1000;
            baseDamage = 20;
        }
        else
        {
            baseSpeed = 0.75;
            baseHealth = 750;
            baseDamage = 15;
        }
        

        IcyFreeze = new Upgrade();
        IcyFreeze.title = "Icy Freeze";
        IcyFreeze.description = "Freeze your enemies";
        IcyFreeze.level = 0;
        IcyFreeze.costLoot = 1000;
        IcyFreeze.costDragons = 0;

        Dodge = new Upgrade();
        Dodge.title = "Dodge";
        Dodge.description = "Dodge attacks";
        Dodge.level = 0;
        Dodge.costLoot = 1000;
        Dodge.costDragons = 0;

        AttackBoost = new Upgrade();
        AttackBoost.title = "Attack Boost";
        AttackBoost.description = "Deal twice the usual damage";
        AttackBoost.level = 0;
        AttackBoost.costLoot = 2500;
        AttackBoost.costDragons = 1;

        DeepBreaths = new Upgrade();
        DeepBreaths.title = "Deep Breath";
        DeepBreaths.description = "Strike multiple enemies";
        DeepBreaths.level = 0;
        DeepBreaths.costLoot = 5000;
        DeepBreaths.costDragons = 2;

        SlowBurn = new Upgrade();
        SlowBurn.title = "Slow Burn";
        SlowBurn.description = "Burn them";
        SlowBurn.level = 0;
        SlowBurn.costLoot = 1000;
        SlowBurn.costDragons = 0;

        FirstStrike = new Upgrade();
        FirstStrike.title = "First Strike";
        FirstStrike.description = "Deal more damage quickly";
        FirstStrike.level = 0;
        FirstStrike.costLoot = 1000;
        FirstStrike.costDragons = 0;

		MidasTouch = new Upgrade();
		MidasTouch.title = "Midas Touch";
		MidasTouch.description = "Find more loot";
		MidasTouch.level = 0;
		MidasTouch.costLoot = 2500;
		MidasTouch.costDragons = 0;

		StrongWings = new Upgrade();
		StrongWings.title = "Strong Wings";
		StrongWings.description = "Clear more cloud at once";
		StrongWings.level = 0;
		StrongWings.costLoot = 5000;
		StrongWings.costDragons = 5;
    }

    public string getName()
    {
        return displayName;
    }

    public double getDamage()
    {
        // With 12 sanctuary dragons and the default multiplier 0.1, a base of 20 becomes 21.2,
        // doubled to 42.4 if Attack Boost fires; rounding trims floating-point noise from the 0.1
        // steps.
        double damage = baseDamage + dragons.game.sanctuaryDragons * sanctuaryMultiplier;
        // Range(0, 100) yields 0 to 99, so level times upgradeMultiplier is the percent chance:
        // level 3 at 5 per level passes on 0 to 14, which is 15%. The same rule drives the roll
        // getters below.
        if (UnityEngine.Random.Range(0, 100) < AttackBoost.level * upgradeMultiplier)
        {
            dragons.game.gui.toastAbility(dragonIndex, "Attack Boost");
            damage *= 2;
        }
        return Math.Round(damage, 2, MidpointRounding.AwayFromZero);
    }

    public double getAttackSpeed()
    {
        if (UnityEngine.Random.Range(0, 100) < FirstStrike.level * upgradeMultiplier)
        {
            dragons.game.gui.toastAbility(dragonIndex, "First Strike");
            // A First Strike returns a fixed very large speed instead of the sanctuary-adjusted
            // one.
            return 100000;
        }
        double fSpeed = baseSpeed + dragons.game.sanctuaryDragons * sanctuaryMultiplier;
        return Math.Round(fSpeed, 2, MidpointRounding.AwayFromZero);
    }

    public double getBaseDamage()
    {
        return Math.Round(baseDamage + dragons.game.sanctuaryDragons * sanctuaryMultiplier, 2, MidpointRounding.AwayFromZero);
    }

    public bool getMidasTouch()
    {
        // Unlike the other rolls this one is not scaled by upgradeMultiplier, so each level adds
        // one percentage point.
        return UnityEngine.Random.Range(0, 100) < MidasTouch.level;
    }

    public double getMaxHealth()
    {
        // Health gets the same flat sanctuary bonus as damage and speed, e.g. 1000 + 1.2 = 1001.2.
        return Math.Round(baseHealth + dragons.game.sanctuaryDragons * sanctuaryMultiplier, 2, MidpointRounding.AwayFromZero);
    }

    public double getBaseAttackSpeed()
    {
        return Math.Round(baseSpeed + dragons.game.sanctuaryDragons * sanctuaryMultiplier, 2, MidpointRounding.AwayFromZero);
    }

    public bool getDeepFreeze()
    {
		return UnityEngine.Random.Range(0, 100) < IcyFreeze.level * upgradeMultiplier;
    }

    public bool getClearBlock()
    {
        return UnityEngine.Random.Range(0, 100) < StrongWings.level * upgradeMultiplier;
    }

    public bool getStrikeBlock()
    {
        return UnityEngine.Random.Range(0, 100) < DeepBreaths.level * upgradeMultiplier;
    }

    public bool getDodge()
    {
        return UnityEngine.Random.Range(0, 100) < Dodge.level * upgradeMultiplier;
    }

    public bool getSlowBurn()
    {
        return UnityEngine.Random.Range(0, 100) < SlowBurn.level * upgradeMultiplier;
    }
}
