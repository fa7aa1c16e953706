/*
 * Shared enums; PLAYER values match the dragon indexes used by DragonManager.
 */
using UnityEngine;

public enum HORDE_DIRECTION {
	ATTACK = 0,
	LEFT = 1,
	RIGHT = 2,

	FIRST_LEFT = 3,
	FIRST_RIGHT = 4,
	RANDOM_LEFT = 5,
	RANDOM_RIGHT = 6,
}

public enum DIRECTION {
	UP = 0,
  	RIGHT = 1,
  	DOWN = 2,
  	LEFT = 3 
}

public enum PLAYER {
	MAIN = 0,
  	FIRST = 1
}
