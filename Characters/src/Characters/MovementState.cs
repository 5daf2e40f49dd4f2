/*
 * Lists the states of movement toward a destination.
 */
using UnityEngine;

namespace Characters {
	public enum MovementState {
		NoDestination,
		ReachedDestination,
		UnreachedDestination
	}
}
