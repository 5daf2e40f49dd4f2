/*
 * Lists the game's flow phases: start, playing, paused and result.
 */
using UnityEngine;
using Characters.Hero;
using Characters.Enemies;

public enum GameState {
	Start,
	Game,
	Pause,
	Result,
};
