/*
 * An enemy building that fights a dragon: act strikes back at the dragon on each call unless the
 * building is hidden or frozen, and react takes the dragon's hit through hitFor. A killing hit
 * pays out loot, achievement and mission progress, reveals an eye if the building holds one, and
 * stops any freeze or burn effect. A hit that does not kill may instead start a freeze, counted
 * down by frozen, or a slow burn, drained by the slowBurn coroutine through burning.
 */
using UnityEngine;
using System.Collections;
using System;

public class Attackable : Interactable {

    public int loot;
    public double damage = 1;
    public GameObject arrow;
    public bool hasEye;

    private double attackSpeed = 1;
	private double attackModifier = 1;

    public int frozen = 0;
    ParticleSystem freeze;

    ParticleSystem burn;
    public int burning = 0;

    public override void act(ParticleManager part, GameManager game, int dragonIndex)
    {
        if (!visible) {
            return;
        }
        // With frozen set to 2 by react, the next act drops it to 1 and returns; the one after
        // drops it to 0, stops the freeze effect and attacks in that same call, so one attack is
        // skipped.
        if (frozen > 0) {
            frozen--;
            if (frozen == 0) {
                freeze.Stop();
            }
            else {
                return;
            }
        }
        // Integer Range excludes its upper bound, so the base hit is 1 or 2; each rescued welp
        // adds 2%, e.g. 2 with 10 welps gives 2 + 0.4 = 2.4.
        double dmg1 = UnityEngine.Random.Range(1, 3);
        double dmgWelps = dmg1 + dmg1 * (game.welpsRescued * 0.02);
        dmgWelps = Math.Round(dmgWelps, 2, MidpointRounding.AwayFromZero);
        part.slashDragon(this.transform.position);
        game.dragon.takeDamage(transform, dmgWelps, dragonIndex);
    }

    public override void react(ParticleManager part, GameManager game, int dragonIndex)
    {
        if (!visible || !alive)
        {
            return;
        }
        game.tutorial.hideMessage(TutorialManager.MSG.ATTACK);
        part.dragonAttackGroundFlame(this.transform.position);
        game.sounds.playFireball();
        game.analytics.attack();

        double damageDealt = game.dragon.getDamage(dragonIndex);
        game.analytics.dealDamage(damageDealt);

        // hitFor returns true on the hit that takes health to zero; the alive check above keeps a
        // dead building from paying out again here.
        if (hitFor(damageDealt))
        {
            game.tutorial.showEye();
            game.achieve.addPerLevel(AchievementManager.Achieve.KILLALL, 1);
            game.mission.missionProgress(MissionManager.GOAL.ENEMY_KILLED, 1);
            game.dragon.addLoot(dragonIndex, loot);
            if (hasEye) {
                game.tile.foundEye(transform.position);
            }
            part.burnIt(transform, transform.position);

			game.currentGame.buildingsDestroyed++;
            if (freeze != null)
            {
                freeze.Stop();
            }
            if (burn != null) {
                burn.Stop();
            }
        }
        else if (game.dragon.getDeepFreeze(dragonIndex) && frozen == 0)
        {
            // Reached only after a hit that left the building alive and while it is not frozen; a
            // successful freeze roll skips the slow burn roll for this hit.
            game.gui.toastAbility(dragonIndex, "Icy Freeze");
            frozen = 2;

            freeze = part.freeze(transform, transform.position);
        }
        else if (game.dragon.getSlowBurn(dragonIndex) && burning == 0)
        {
            game.gui.toastAbility(dragonIndex, "Slow Burn");
            burning = 3;
            burn = part.slowBurn(transform, transform.position);
            StartCoroutine(slowBurn(game, dragonIndex));
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public override void initBuilding(double max)
    {
        base.initBuilding(max);
        // The cast binds to maxHealth before the multiply, so a maxHealth of 50.7 gives 50 or 100
        // loot.
        loot = (int)maxHealth * UnityEngine.Random.Range(1, 3);
    }

    /// <summary>
    /// Clamps health at zero so setHealthBar sees exactly 0 and hides the bar; returns whether
    /// health is now at or below zero.
    /// </summary>
    bool hitFor(double x) {
        health -= x;
        if (health <= 0) {
            health = 0;
            alive = false;
            setHealthBar();
            return true;
        }
        setHealthBar();
        return false;
    }

    public double getAttackSpeed()
    {
        return attackSpeed * attackModifier;
    }

    public IEnumerator destroyIt(GameObject obj, float duration) {
        yield return new WaitForSeconds(duration);
        Destroy(obj);
    }
    public IEnumerator boomIt(ParticleManager part, Vector3 at, float duration) {
        yield return new WaitForSeconds(duration);
    }

    /// <summary>
    /// Waits 0.1 s before the first tick, then repeats while burning counts down and the target lives.
    /// </summary>
    public IEnumerator slowBurn(GameManager game, int dragonIndex) {
        yield return new WaitForSeconds(0.1f);
        while (burning > 0 && alive) {
            // With burning set to 3, ticks land about 0.1 s, 1.1 s and 2.1 s after the start, each
            // removing a third of the dragon's base damage, so the burn totals roughly one base
            // hit.
            double damagedealt = (game.dragon.getBaseDamage(dragonIndex) / 3);
            if (hitFor(damagedealt)) {
				game.achieve.addPerLevel(AchievementManager.Achieve.KILLALL, 1);
                game.mission.missionProgress(MissionManager.GOAL.ENEMY_KILLED, 1);
                game.dragon.addLoot(dragonIndex, loot);
                if (hasEye) {
                    game.tile.foundEye(transform.position);
                }
                game.parts.burnIt(transform, transform.position);

                game.currentGame.buildingsDestroyed++;
                if (freeze != null)
                {
                    freeze.Stop();
                }
                if (burn != null)
                {
                    burn.Stop();
                }
            }
            burning--;
            yield return new WaitForSeconds(1.0f);
        }
        burn.Stop();
    }
}
