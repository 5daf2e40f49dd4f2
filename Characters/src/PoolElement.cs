/*
 * A serializable entry that pairs a name with a prefab and a count, so it can be edited in the
 * Unity inspector.
 */
using UnityEngine;

[System.Serializable]
struct PoolElement {
	public string name;
	public GameObject prefab;
	public int count;
}
