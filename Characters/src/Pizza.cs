/*
 * Pickup sprite with an eaten flag and a super mode; it starts at a random Z rotation and, while
 * super, recolors itself randomly every other frame.
 */
using UnityEngine;

public class Pizza : MonoBehaviour
{
	[SerializeField]
	private bool eaten;
	[SerializeField]
	private bool super;

	[SerializeField]
	private SpriteRenderer spriteRenderer;

	public bool Eaten
	{
		get
		{
			return this.eaten;
		}
		set
		{
			this.eaten = value;
		}
	}

	public bool Super
	{
		get
		{
			return this.super;
		}
		set
		{
			this.super = value;
			// Color is reset to white whenever Super is set; Update overrides it while super is
			// true.
			spriteRenderer.color = Color.white;
		}
	}

	// Use this for initialization
	void Start ()
	{
		// Integer Random.Range excludes 360, giving whole degrees 0 to 359.
		transform.eulerAngles = Vector3.forward * UnityEngine.Random.Range (0, 360);
	}

	// Update is called once per frame
	void Update ()
	{
		if (super && Time.frameCount % 2 == 0)
		{
			spriteRenderer.color = new Color (UnityEngine.Random.Range (0.0f, 1.0f), UnityEngine.Random.Range (0.0f, 1.0f), UnityEngine.Random.Range (0.0f, 1.0f));
		}
	}
}
