/*
 * Keys for the sound effects passed to Sounds.Instance.Play.
 */
using UnityEngine;

public enum SfxSound {
	Explosion,
	PlanetExplosion,
	Dynamite
};
