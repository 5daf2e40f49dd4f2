/*
 * Lists the hero control modes: single player, left or right hot-seat player, and mobile.
 */
using UnityEngine;

namespace Characters.Hero {
	public enum HeroControllerType {
		Single,
		LeftHotSeat,
		RightHotSeat,
		Mobile
	}
}
