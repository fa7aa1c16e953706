/*
 * Lets both dragons, indices 0 and 1, draw healthBoost each per react from the cave's health; a
 * cave holding no more than that still pays the full boost once, e.g. 30 with boost 50 goes to 0,
 * and an empty cave pays nothing.
 */
using UnityEngine;

public class Cave : Interactable {

    public double healthBoost = 50;
    public override void act(ParticleManager part, GameManager game, int dragonIndex)
    {

    }

    public override void react(ParticleManager part, GameManager game, int dragonIndex)
    {
        if (health > healthBoost)
        {
            health -= healthBoost;
            setHealthBar();
            game.dragon.addHealth(0, healthBoost);
            game.dragon.addHealth(1, healthBoost);
        }
        else if (health == 0)
        {
            setHealthBar();
        }
        else
        {
            health = 0;
            setHealthBar();
            game.dragon.addHealth(0, healthBoost);
            game.dragon.addHealth(1, healthBoost);
        }
    }
}
