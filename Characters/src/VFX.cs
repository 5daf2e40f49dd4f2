/*
 * Tracks short-lived explosion effects and spawns planet explosions through one VFX instance.
 * AddExplosionAt instantiates an explosion from the prefab and records it. UpdateVFX has to be
 * called from outside each frame after Start; it ticks every tracked explosion and pushes finished
 * ones into the pool. Free destroys whatever is still tracked.
 */
using UnityEngine;
using System.Collections.Generic;

public class VFX : MonoBehaviour {

	private static VFX instance;

	private List<Explosion> explosions;

	private Pool pool;

	[SerializeField] protected GameObject explosionPrefab;
	[SerializeField] protected GameObject planetExplosionPrefab;

	public static VFX Instance {
		get {
			return instance;
		}
	}

	// Use this for initialization
	void Awake () {
		instance = this;
	}

	void Start () {
		explosions = new List<Explosion> ();
		pool = Pool.Instance;
	}

	public void UpdateVFX () {
		int count = explosions.Count;
		for (int i = 0; i < count; i++) {
			explosions[i].UpdateExplosion();
			if (explosions[i].Played) {
				pool.Push (Pool.EXPLOSION, explosions[i].gameObject);
				// Removing an item shifts the later items down, so index and count step back to
				// revisit the same slot.
				explosions.RemoveAt(i);
				count--;
				i--;
			}
		}
	}

	public void AddExplosionAt (Vector3 position, float factor = 1, bool playsound = true) {
		Explosion explosion = Instantiate (explosionPrefab).GetComponent<Explosion>();
		ElriNex.CommonTools.Activate (explosion.gameObject);
		explosion.transform.position = position;
		explosion.transform.localScale = Vector3.one * factor;
		explosions.Add (explosion);
		if (playsound) {
			Sounds.Instance.Play (SfxSound.Explosion);
		}
	}

	public void ShowPlanetExplosion () {
		Instantiate (planetExplosionPrefab);
	}

	public void Free () {
		// Does nothing if Start has not yet built the list or nothing is tracked.
		if (explosions != null && explosions.Count > 0) {
			foreach (Explosion e in explosions) {
				Destroy(e.gameObject);
			}
			explosions.Clear();
		}
	}
}
