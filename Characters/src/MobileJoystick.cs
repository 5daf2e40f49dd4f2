/*
 * Virtual joystick singleton that captures a touch or mouse press in the lower-left part of the
 * screen and reports the angle from the press point. While inactive it starts only during play on
 * a mobile build. Once active it follows the same finger id or the held left mouse button,
 * rotating its graphic and updating Angle each frame, and releases when that input ends or Finish
 * is called.
 */
using ElriNex;
using UnityEngine;

public class MobileJoystick : MonoBehaviour
{
	/// <summary>
	/// Fractions of screen width and height; only presses below and left of these limits start the
	/// joystick.
	/// </summary>
	private const float DEAD_X = 0.8f;
	private const float DEAD_Y = 0.8f;

	private static MobileJoystick instance;

	private bool active;
	private bool mobile;

	private Vector3 deadZone;

	private Vector3 startPos;
	private Vector3 startPosScreen;
	private Vector3 touchPos;
	private Vector3 direction;

	private Camera cam;

	private int touchId;

	private Touch movementTouch;

	private float angle;

	private Transform tf;

	[SerializeField]
	private GameObject gfx;

	private Game game;

	public static MobileJoystick Instance
	{
		get
		{
			return instance;
		}
	}

	public bool Active
	{
		get
		{
			return active;
		}
	}

	public float Angle
	{
		get
		{
			return angle;
		}
	}

	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start ()
	{
		tf = this.transform;
		startPos = Vector3.zero;
		startPosScreen = Vector3.zero;
		direction = Vector3.zero;
		active = false;
		cam = Camera.main;
		// e.g. a 1000x500 screen accepts presses with x under 800 and y under 400.
		deadZone = new Vector3 (Screen.width * DEAD_X, Screen.height * DEAD_Y);
		gfx.Deactivate ();
		game = Game.Instance;
	}

	// Update is called once per frame
	void Update ()
	{
		if (active)
		{
			if (mobile)
			{
				if (Input.touchCount == 0)
				{
					active = false;
				}
				else
				{
					// Cleared first and set again only if the tracked finger is still among the
					// current touches.
					active = false;
					foreach (Touch t in Input.touches)
					{
						if (t.fingerId == touchId)
						{
							active = true;
							movementTouch = t;
							break;
						}
					}
				}
			}
			else
			{
				if (!Input.GetMouseButton (0))
				{
					active = false;
				}
			}
			if (!active)
			{
				gfx.Deactivate ();
			}
		}
		else
		{
			if (!game.Playing || !game.MobileBuild)
			{
				return;
			}
			if (Input.touchCount > 0)
			{
				foreach (Touch t in Input.touches)
				{
					if (t.position.x < deadZone.x && t.position.y < deadZone.y)
					{
						active = true;
						mobile = true;
						startPosScreen = t.position;
						startPos = cam.ScreenToWorldPoint (t.position);
						touchId = t.fingerId;
						movementTouch = t;
						break;
					}
				}
			}
			else if (Input.GetMouseButton (0))
			{
				touchPos = Input.mousePosition;
				if (touchPos.x < deadZone.x && touchPos.y < deadZone.y)
				{
					active = true;
					mobile = false;
					startPosScreen = touchPos;
					startPos = cam.ScreenToWorldPoint (touchPos);
				}
			}
			if (active)
			{
				// Z is zeroed so the graphic sits on the game plane.
				startPos.z = 0.0f;
				tf.position = startPos;
				gfx.Activate ();
			}
		}
		if (active)
		{
			if (mobile)
			{
				touchPos = movementTouch.position;
			}
			else
			{
				touchPos = Input.mousePosition;
			}
			// Direction is measured in screen pixels from the press point, and the angle is in
			// radians.
			direction = touchPos - startPosScreen;
			angle = Mathf.Atan2 (direction.y, direction.x);
			tf.eulerAngles = angle * Game.Axis;
		}
	}

	public void Finish()
	{
		active = false;
		gfx.Deactivate ();
	}
}
