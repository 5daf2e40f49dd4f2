using UnityEngine;
using System.Collections.Generic;

namespace ElriNex.Scroll
{
/// <summary>
/// Horizontal drag container: follows the pointer while held, coasts with friction after release,
/// resists past its limits and eases back to the nearest limit.
/// </summary>
public class ScrollContainerBase : MonoBehaviour
{
	/// <summary>
	/// Per-frame multiplier on the coasting delta; with 0.8 a delta of 0.1 falls below MIN_DELTA
	/// after about 21 frames.
	/// </summary>
	[Range(0.7f, 0.9f), SerializeField] protected float friction = 0.8f;
	// расстояния, на которое можно оттянуть
	[SerializeField] protected float leftDist = 2f, rightDist = 2f;
	[Range(0.01f, 2f), SerializeField] float bordersSnapTime = 0.5f;

	public const float MIN_DELTA = 0.001f;
	public const float MIN_SNAP_DIST = 0.02f;
	public const int MAX_DELTAS = 0;

	// на таком расстройнии от границы контейнер начинает сдвигаться
	[SerializeField] float bordersRange;
	


	protected bool isTouched;
	public bool IsTouched
	{
		get
		{
			return isTouched;
		}
	}

	protected float prevTouchPosX, currentTouchPosX;
	protected float touchDelta, prevTouchDelta;
	protected List<float> touchDeltas;
	
	protected Camera mainCamera;
	protected Transform tf;
	
	protected float minX, maxX;
	// закреплять ли границы контейнера во время отпускания
	bool snapping;

	ScrollParallaxLayer[] parallaxLayers;
	int parallaxLayerCount;


	/// <summary>
	/// Read once at start-up (the engine allows no Screen calls while constructing), so a later
	/// resolution change is not seen here.
	/// </summary>
	float screenWidth;
	float screenToWorld;
	
	// автоопределение экрана или мыши
	float TouchPosX
	{
		get
		{
			// With exactly one touch this reads the mouse position, which Unity also drives from
			// the first touch by default.
			screenTouchPosX = (Input.touchCount > 1)?
						Input.touches[0].position.x
						:
						Input.mousePosition.x;

			// Converts screen pixels to world units measured from the screen centre, e.g. 100 px
			// right of centre at 50 px per unit gives 2.
			return (screenTouchPosX - screenWidth * 0.5f) / screenToWorld;
		}
	}
	float screenTouchPosX;
	

	
	protected bool started;
	public virtual void Restart()
	{
		started = false;
		// Clearing started first is what lets Start run StartContainer again.
		Start();
	}
	void Start()
	{
		if (started) return;
		StartContainer();
		started = true;
	}
	void Update()
	{
		UpdateContainer();
	}
	
	protected virtual void RecalculateCameraSize()
	{
		// Screen pixels spanned by one world unit at the container's depth; TouchPosX divides by
		// this, so it must be set before the first drag.
		float xBounds = mainCamera.WorldToScreenPoint(tf.position).x;
		float xBoundsRight = mainCamera.WorldToScreenPoint(tf.position + Vector3.right).x;
		screenToWorld = xBoundsRight - xBounds;
	}
	//overrideable func() for start container
	protected virtual void StartContainer()
	{
		
		isTouched = false;

		mainCamera = Camera.main;
		tf = transform;
		screenWidth = Screen.width;

		// Limits are fixed from the position at start-up; calling Restart after moving the
		// container recentres them.
		minX = tf.position.x - leftDist;
		maxX = tf.position.x + rightDist;
		
		InitParallax();
		RecalculateCameraSize();
	}

	void InitParallax()
	{
		// Collects every active parallax layer in the scene, not only those under this container.
		parallaxLayers = FindObjectsOfType<ScrollParallaxLayer>();
		parallaxLayerCount = parallaxLayers.Length;
		if (parallaxLayerCount == 0) return;
	}

	//overrideable method for update container
	protected virtual void UpdateContainer()
	{
		//Check touch state
		if (isTouched)
		{
			CheckTouchEnd();
		}
		else
		{
			CheckTouchStart();
		}
		
		//When touched - move container
		if (isTouched == true)
		{
			currentTouchPosX = TouchPosX;
			// Kept so release can reuse the previous frame's delta; the release frame itself
			// usually reads zero movement.
			prevTouchDelta = touchDelta;
			touchDelta = currentTouchPosX - prevTouchPosX;
			prevTouchPosX = currentTouchPosX;

			if (MathTools.Abs(touchDelta) > MIN_DELTA)
			{
				MoveContainer();
			}
		}
		else
		{
			//Move container to last moving speed
			if (MathTools.Abs(touchDelta) > MIN_DELTA)
			{
				// Coasting reuses MoveContainer, so the edge damping applies to inertia and
				// snapping as well.
				MoveContainer();
				//Reduce speed
				touchDelta *= friction;
			}
			//Snap
			else
			{
				// Once a snap delta is set, recomputing it each frame would restart the geometric
				// series.
				if (!snapping)
				{
					//Calculate snap direction and snap container to borders
					CheckSnap();
				}
			}
		}
	}

	protected void MoveContainer()
	{

		if( touchDelta > 0f )
		{
			//Если хоть как-то, но больше ограничения - для каждого прибавленного сдвига умножим на friction
			if( tf.position.x < (maxX + bordersRange) )
			{
				// Shrinks the step until it no longer crosses the soft edge, or until it drops
				// below MIN_DELTA.
				while( ( maxX + bordersRange ) < ( tf.position.x + touchDelta ) )
				{
					touchDelta *= friction;			
					if ( touchDelta < MIN_DELTA)
					{
						break;
					}
				}
			}
			//Иначе - обнуляем
			else
			{
				// Already at or past the soft edge, so no further movement is allowed in this
				// direction.
				touchDelta = 0f;
			}

		}
		else
		{
			//Если хоть как-то, но больше ограничения - для каждого прибавленного сдвига умножим на friction
			if( tf.position.x > (minX - bordersRange) )
			{
				while( ( minX - bordersRange ) > ( tf.position.x + touchDelta ) )
				{
					touchDelta *= friction;
					if (-touchDelta < MIN_DELTA)
					{
						break;
					}
				}
			}
			//Иначе - обнуляем
			else
			{
				touchDelta = 0f;
			}
		}


		tf.position += Vector3.right * touchDelta;

		if (parallaxLayerCount > 0)
			MoveParallaxLayers();
	}

	void MoveParallaxLayers()
	{
		// Layers move opposite to the container, scaled by their own factor.
		for (int p = 0; p < parallaxLayerCount; p++)
			parallaxLayers[p].Move(-touchDelta);
	}

	void CheckSnap()
	{
		if (isTouched) return;
		
		if (bordersRange < 0f)
			bordersRange = 0f;

		// With no soft edge range there is nothing to snap back from.
		if (bordersRange < MathTools.PRECISION) return;

		float snapDelta = 0f;
		if ( tf.position.x > maxX ) 
		{
			snapDelta = maxX - tf.position.x;
		}
		else if ( tf.position.x < minX )
		{
			snapDelta = minX - tf.position.x;
		}
		else return;

		if (MathTools.Abs(snapDelta) < MIN_SNAP_DIST)
		{
			return;
		}
		
		// Frame count for the snap, taken from the current frame time; 0.5 s at 0.02 s per frame
		// gives 25.
		int snapTime = (int)(bordersSnapTime / Time.deltaTime);

		//формула преобразована от t=1-x^n; x=Pow( 1 - t, 1/n) 
		//t = touchDelta * f^n : изменение позиции на n-м шаге. f=friction degree - friction - starting with n=0; x==

		touchDelta = (1f - friction) * snapDelta;
		//написанное выше возможно, т.к. основная формула имеет вид  t = a * (f^n - 1) / (f - 1). если рассмотреть умножение на n при n-> oo, то все сводится к 1-... - т.к oo скобка-> oo, а оставшееся сокращается.

		// A snap time shorter than one frame gives 0 frames and keeps the plain coasting delta,
		// whose whole run is snapDelta.
		if (snapTime > 0)
			touchDelta /= (1f - Mathf.Pow(friction, snapTime));


		snapping = true;
	}

	protected void CheckTouchStart()
	{
		if (!isTouched) // Touch manipulation management
		{
			if (Input.touchCount > 0 || 
				Input.GetMouseButton(0))
			{
				isTouched = true;
				prevTouchPosX = TouchPosX;

				snapping = false;
			}
		}
	}

	protected void CheckTouchEnd()
	{
		if (isTouched)
		{
			if (Input.touchCount == 0 &&
				!Input.GetMouseButton(0))
			{
				isTouched = false;
				// The release frame reads no movement, so the previous frame's delta becomes the
				// fling speed.
				touchDelta = prevTouchDelta;
				
				CheckSnap();
			}
		}
	}
}
}
