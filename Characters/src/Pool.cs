/*
 * Singleton object pool holding one list of inactive GameObjects per prefab entry, indexed by the
 * constants below. Init fills each list with its configured count. Pop hands out the first stored
 * object, or instantiates a new one when the list is empty, and Push deactivates, reparents and
 * resets an object before storing it. Init must run before Pop or Push.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pool : MonoBehaviour
{
	/// <summary>
	/// Indices into poolElements, so the inspector array order must match them.
	/// </summary>
	public const int HERO = 0;
	public const int FIRST_ENEMY = 1;
	public const int SECOND_ENEMY = 2;
	public const int THIRD_ENEMY = 3;

	public const int LASER_TURRET = 4;
	public const int LASER = 5;

	public const int ENEMY_BULLET = 6;

	public const int EXPLOSION = 7;
	public const int PENTRAGRAM_ENEMY = 8;

	public const int PIZZA = 9;

	private static Pool instance;

	private bool initialized;

	[SerializeField]
	private PoolElement[] poolElements;

	private List <List <GameObject>> pool;
	private int poolCount;
	private Transform tf;

	public static Pool Instance
	{
		get
		{
			return instance;
		}
	}

	void Awake()
	{
		// The first Pool to wake keeps the instance.
		if (instance == null)
		{
			instance = this;
		}
	}

	public void Init()
	{
		// Repeated calls are ignored, so the pool is built once.
		if (initialized)
		{
			return;
		}
		initialized = true;
		tf = this.transform;
		pool = new List<List<GameObject>> ();
		poolCount = poolElements.Length;
		for (int i = 0; i < poolCount; i++)
		{
			pool.Add (new List<GameObject> ());
			int objectsCount = poolElements[i].count;
			// A count of zero builds an empty list; objects of that kind are then created on
			// demand by Pop.
			while (objectsCount-- != 0)
			{
				GameObject newObject = Instantiate (poolElements[i].prefab);
				newObject.name = poolElements[i].name;
				newObject.SetActive (false);
				newObject.transform.SetParent (tf, false);
				pool[i].Add (newObject);
			}
		}
	}

	public GameObject Pop(int what)
	{
		if (what < 0 || what >= poolCount)
		{
			// An out-of-range index returns null rather than throwing.
			return null;
		}
		GameObject go = null;
		List <GameObject> elements = pool[what];
		if (elements.Count != 0)
		{
			go = elements[0];
			elements.RemoveAt (0);
		}
		else
		{
			// Objects created for an empty list are not parented or deactivated here, unlike those
			// made in Init.
			go = Instantiate (poolElements[what].prefab);
			go.name = poolElements[what].name;
		}
		return go;
	}

	public void Push(int where, GameObject what)
	{
		if (where < 0 || where >= poolCount)
		{
			return;
		}
		if (what == null)
		{
			Debug.LogError ("Null object push to pool.");
			return;
		}
		// Reset here so an object taken from the pool starts inactive under the pool, at the
		// origin with no rotation.
		what.SetActive (false);
		Transform tf = what.transform;
		tf.SetParent (this.tf, false);
		tf.eulerAngles = Vector3.zero;
		tf.position = Vector3.zero;
		pool[where].Add (what);
	}
}
