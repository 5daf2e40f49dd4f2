/*
 * Declares the enemy state values and the enemy type values.
 */
using UnityEngine;

namespace Characters.Enemies {
	enum State {
		Moving,
		Shooting
	}

	public enum EnemyType {
		Base,
		First,
		Second,
		Third,
		Pentagram
	}
}
