using UnityEngine;

/// <summary>
/// Plays each sound effect once per call, only while sound is on.
/// </summary>
public class AudioManager : MonoBehaviour {

	public bool soundOn = true;

	public AudioSource source;
	public AudioClip fireball;
	public AudioClip attackDragon;
	public AudioClip heal;
	public AudioClip popCloud;

	public void playFireball() {
		play(fireball);
	}

	public void playAttackDragon() {
		play(attackDragon);
	}

	public void playHeal() {
		play(heal);
	}

	public void playPopCloud() {
		play(popCloud);
	}

	void play(AudioClip clip) {
		if (soundOn) {
			source.PlayOneShot(clip);
		}
	}
}
