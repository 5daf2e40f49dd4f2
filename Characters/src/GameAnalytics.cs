/*
 * Sends one Unity Analytics custom event named result for each finished round, carrying the score,
 * the turret counts and whether a hero died. Game reaches it through the static Instance set in
 * Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;

class GameAnalytics : MonoBehaviour
{
	private static GameAnalytics instance;

	public static GameAnalytics Instance
	{
		get
		{ 
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
	}

	void Start () 
	{
	}

	public void Finished(int score, int spawnedLasers, int spawnedTurrets, bool heroDied)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();

		data.Add("score", score);
		data.Add("spawnedLasers", spawnedLasers);
		data.Add("spawnedTurrets", spawnedTurrets);
		data.Add("heroDied", heroDied);

		Analytics.CustomEvent("result", data);
	}
}
