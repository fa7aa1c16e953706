/*
 * A serializable mission record; copy makes a scaled instance in which loot, whelps and required
 * are multiplied by scale while progress is kept as is, e.g. scale 3 turns required 5 into 15, and
 * scalar records the scale.
 */
using UnityEngine;
using System;

[Serializable]
public class Mission {
    public string title;
    public int loot;
    public int whelps;
    public int required;
    public int progress;
    public MissionManager.GOAL goal;
    public bool fireAtEnd = false;
    public int id = 0;
    public int scalar = 0;

    public Mission copy(int scale)
    {
        return new Mission { 
            title = title,
            loot = loot * scale,
            whelps = whelps * scale,
            required = required * scale,
            progress = progress,
            goal = goal,
            fireAtEnd = fireAtEnd,
            id = id,
            scalar = scale
        };
    }
}
