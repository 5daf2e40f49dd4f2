using UnityEngine;

/// <summary>
/// Short-lived blast that VFX advances each frame and then returns to the pool.
/// </summary>
public class Explosion : MonoBehaviour {
	[SerializeField] private float leftTime = 0.5f;
	private bool played;

	public bool Played {
		get {
			return played;
		}
	}

	// Runs each time the blast is taken, new or back from the pool.
	void OnEnable () {
		// This overrides the serialized value.
		leftTime = 0.66f;
		played = false;
		// Roughly half of blasts are flipped around Y for variety.
		if (Random.Range(0, 1000) > 500) {
			transform.eulerAngles = Vector3.up * 180;
		}
	}
	
	public void UpdateExplosion () {
		leftTime -= Time.deltaTime;
		if (leftTime <= 0) {
			played = true;
		}
	}
}
