/*
 * Spawns one-shot particle effects on request. Each public method clones a prefab field, parents
 * the clone under this object, places it 50 units above the given location in this object's local
 * space, and starts it. freeze and slowBurn also return the clone to the caller; the other methods
 * keep no reference to it.
 */
using UnityEngine;

public class ParticleManager : MonoBehaviour
{

	public ParticleSystem cloudTouch;
	public ParticleSystem groundBurn;
	/// <summary>
	/// burnIt picks one entry at random, so this array needs at least one element.
	/// </summary>
	public ParticleSystem[] burning;
	public ParticleSystem goal;
	public ParticleSystem slashAtDragon;
	public ParticleSystem frozen;
	public ParticleSystem slowBurning;

	// Use this for initialization
	void Start ()
	{
	
	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	public void popCloud(Vector3 location){
		ParticleSystem t = Instantiate (cloudTouch, new Vector3(0,0,0), Quaternion.Euler (new Vector3 (270, 0, 0 )));
		t.transform.parent = gameObject.transform;
		// The position is set after parenting, so it is read relative to this object. For example,
		// location (10,0,5) becomes localPosition (10,50,5).
		t.transform.localPosition = new Vector3 (location.x,location.y+50,location.z);
		t.Play ();
	}

	public void dragonAttackGroundFlame(Vector3 location){
		ParticleSystem t = Instantiate (groundBurn, new Vector3(0,0,0), Quaternion.Euler (new Vector3 (0, 0, 0 )));
		t.transform.parent = gameObject.transform;
		t.transform.localPosition = new Vector3 (location.x,location.y+50,location.z);
		t.Play ();
	}

	public void slashDragon(Vector3 location){
		ParticleSystem t = Instantiate (slashAtDragon, new Vector3(0,0,0), Quaternion.Euler (new Vector3 (270, 0, 0 )));
		t.transform.parent = gameObject.transform;
		t.transform.localPosition = new Vector3 (location.x,location.y+50,location.z);
		t.Play ();
	}

	public void burnIt(Transform parent, Vector3 location){
		// The integer Random.Range excludes its upper bound, so any index from 0 to Length-1 can
		// be chosen. An empty array makes the indexing throw.
		ParticleSystem t = Instantiate (burning[Random.Range(0,burning.Length)], new Vector3(0,0,0), Quaternion.Euler (new Vector3 (0, 0, 0 )));
		t.transform.parent = gameObject.transform;
		t.transform.localPosition = new Vector3 (location.x,location.y+50,location.z);
		t.Play ();
	}

	public ParticleSystem freeze(Transform parent, Vector3 location){
		ParticleSystem t = Instantiate (frozen, new Vector3(0,0,0), Quaternion.Euler (new Vector3 (0, 0, 0 )));
		t.transform.parent = gameObject.transform;
		t.transform.localPosition = new Vector3 (location.x,location.y+50,location.z);
		t.Play ();
		// The clone is returned so the caller can later stop or remove this effect.
		return t;
	}

	public ParticleSystem slowBurn(Transform parent, Vector3 location){
		ParticleSystem t = Instantiate (slowBurning, new Vector3(0,0,0), Quaternion.Euler (new Vector3 (0, 0, 0 )));
		t.transform.parent = gameObject.transform;
		t.transform.localPosition = new Vector3 (location.x,location.y+50,location.z);
		t.Play ();
		return t;
	}
}
