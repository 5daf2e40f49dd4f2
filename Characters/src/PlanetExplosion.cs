/*
 * Plays a planet-explosion effect sized to the screen. After Balance's shake moment it plays the
 * sound and shakes the camera once, then destroys itself once Balance's explosion duration has
 * passed.
 */
using UnityEngine;

public class PlanetExplosion : MonoBehaviour {

	private float leftToDestroy;
	private float leftToShake;
	private bool shaked;

	// Use this for initialization
	void Start () {
		leftToDestroy = Balance.Instance.explodeDuration;
		leftToShake = Balance.Instance.explodeShakeMoment;
		float height = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width, Screen.height)).y;
		height *= 2;
		// A top screen edge at world y 7 gives a height of 14 and a scale of 0.5.
		float perUnit = height / 28;
		transform.localScale = perUnit * Vector3.one;
	}
	
	// Update is called once per frame
	void Update () {
		if (! shaked) {
			leftToShake -= Time.deltaTime;
			if (leftToShake <= 0) {
				shaked = true;
				Sounds.Instance.Play (SfxSound.PlanetExplosion);
				Cam.Instance.Shake (1.5f);
			}
		}
		leftToDestroy -= Time.deltaTime;
		if (leftToDestroy <= 0) {
			Destroy(gameObject);
		}
	}
}
