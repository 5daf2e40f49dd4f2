using Characters;
using UnityEngine;

namespace Guns
{
	/// <summary>
	/// Draws a beam from StartPos to DestPos by rotating and stretching its sprite, and deals
	/// continuous damage to enemy colliders it overlaps. StartLaser caches the transform, scale and
	/// damage rate, and must run before StartPos is set or UpdateLaser is called. In super mode
	/// damage doubles, the beam is thicker and its color flickers.
	/// </summary>
	public class Laser : MonoBehaviour
	{
		/// <summary>
		/// Lowest random fraction of the base thickness used for the flicker.
		/// </summary>
		private const float MIN_SCALE = 0.5f;

		private Transform tf;

		private Vector3 direction;
		private Vector3 startScale;
		private Vector3 scale;
		private Vector3 axis;
		private Vector3 startPos;
		private Vector3 destPos;

		[SerializeField]
		private float dps = 100.0f;

		[SerializeField]
		private SpriteRenderer spriteRenderer;

		private bool finished;
		private bool super;

		public bool Finished
		{
			get
			{
				return this.finished;
			}

			set
			{
				this.finished = value;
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
				spriteRenderer.color = Color.white;
			}
		}

		public Vector3 StartPos
		{
			get
			{
				return startPos;
			}
			set
			{
				startPos = value;
				// Setting StartPos moves the transform, so tf must already be cached by
				// StartLaser.
				tf.position = startPos;
			}
		}

		public Vector3 DestPos
		{
			get
			{
				return destPos;
			}
			set
			{
				destPos = value;
			}
		}

		public void StartLaser(bool super = false)
		{
			tf = this.transform;
			startScale = tf.localScale;
			scale = startScale;
			axis = Game.Axis;
			dps = Balance.Instance.laserDps;

			if (super)
			{
				Super = super;
				dps *= 2.0f;
				// Only startScale is thickened; scale.y is recomputed from it on every
				// UpdateLaser.
				startScale.y *= 1.2f;
			}
		}

		public void UpdateLaser()
		{
			direction = destPos - startPos;
			tf.eulerAngles = Mathf.Atan2 (direction.y, direction.x) * axis;
			scale.x = Mathf.Sqrt (direction.x * direction.x + direction.y * direction.y);
			// Beam length in world units is halved to get the X scale; e.g. a 6-unit gap gives
			// scale.x 3.
			scale.x /= 2.0f;
			// Thickness is re-randomised on every update between half and full base thickness.
			scale.y = UnityEngine.Random.Range (MIN_SCALE, 1.0f) * startScale.y;
			tf.localScale = scale;
		}

		void Update()
		{
			if (super && Time.frameCount % 2 == 0)
			{
				spriteRenderer.color = new Color (UnityEngine.Random.Range (0.0f, 1.0f), UnityEngine.Random.Range (0.0f, 1.0f), UnityEngine.Random.Range (0.0f, 1.0f));
			}
		}

		private void OnTriggerStay2D(Collider2D other)
		{
			if (other.gameObject.tag == "Enemy")
			{
				// Damage is rate times frame time, so the total per second equals dps regardless
				// of frame rate.
				other.GetComponent<CharacterBase> ().DealDamage (dps * Time.deltaTime);
			}
		}
	}
}
