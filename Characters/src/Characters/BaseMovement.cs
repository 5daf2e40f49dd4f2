/*
 * Moves a transform in the XY plane toward a target, or along a given angle, at a speed scaled by
 * frame time, and tracks whether a destination is still pending. InitMovement must run first
 * because it caches the transform and the rotation axis. MoveToDestination sets the target, and
 * UpdateMovement, called each frame, steps toward it through AngleMove until less than one step
 * remains. The three-argument AngleMove instead keeps each axis inside a zone that is symmetric
 * around the origin.
 */
using ElriNex;
using UnityEngine;

namespace Characters
{
	public class BaseMovement : MonoBehaviour
	{
		protected MovementState state;
		protected Vector3 destination;

		[SerializeField]
		protected float speed;

		protected Transform tf;
		protected Vector3 direction;
		protected Vector3 axis;
		protected Vector3 nextPos;

		public MovementState State
		{
			get
			{
				return state;
			}
		}

		public float Speed
		{
			get
			{
				return speed;
			}

			set
			{
				speed = value;
			}
		}

		public virtual void InitMovement()
		{
			tf = this.transform;
			axis = Game.Axis;
		}

		public virtual void MoveToDestination(Vector3 destination)
		{
			// Z is zeroed so the distance check compares only the plane the character moves in.
			destination.z = 0.0f;
			this.destination = destination;
			state = MovementState.UnreachedDestination;
		}

		public virtual void UpdateMovement()
		{
			switch (state)
			{
			case MovementState.NoDestination:
				break;
			case MovementState.UnreachedDestination:
				float step = speed * Time.deltaTime;
				Vector3 pos = tf.position;
				// Arrival is declared once less than one frame's step remains, so the character
				// stops short instead of overshooting; e.g. speed 5 at 0.02 s per frame gives a
				// 0.1 step.
				if (CommonTools.DistTo (pos, destination) >= speed * Time.deltaTime)
				{
					direction = destination - pos;
					float angle = Mathf.Atan2 (direction.y, direction.x);
					AngleMove (angle, step);
				}
				else
				{
					state = MovementState.NoDestination;
				}
				break;
			default:
				break;
			}
		}

		public virtual void AngleMove(float angle, float step)
		{
			direction.x = Mathf.Cos (angle) * step;
			direction.y = Mathf.Sin (angle) * step;
			direction.z = 0.0f;
			tf.position += direction;
			// Facing is a 180-degree turn about Y while moving left, otherwise zero.
			tf.eulerAngles = Vector3.up * (direction.x < 0.0f ? 180.0f : 0.0f);
		}

		public virtual void AngleMove(float angle, float step, Vector3 allowedZone)
		{
			direction.x = Mathf.Cos (angle) * step;
			direction.y = Mathf.Sin (angle) * step;
			direction.z = 0.0f;
			nextPos = tf.position + direction;
			// An axis whose next position would reach or pass plus or minus allowedZone is zeroed,
			// so movement can still slide along the other axis; if both are zeroed the state drops
			// to NoDestination.
			if (-allowedZone.x >= nextPos.x || nextPos.x >= allowedZone.x)
			{
				direction.x = 0.0f;
			}
			if (-allowedZone.y >= nextPos.y || nextPos.y >= allowedZone.y)
			{
				direction.y = 0.0f;
			}

			if (!MathTools.EqualTo (direction.x, 0.0f) || !MathTools.EqualTo (direction.y, 0.0f))
			{
				tf.position += direction;
				tf.eulerAngles = Vector3.up * (direction.x < 0.0f ? 180.0f : 0.0f);
				state = MovementState.UnreachedDestination;
			}
			else
			{
				state = MovementState.NoDestination;
			}
		}
	}
}
