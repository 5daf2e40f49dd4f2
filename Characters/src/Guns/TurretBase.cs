/*
 * Holds shared turret state: position, rotation axis and a lifetime that counts down on each
 * update and sets Finished when it reaches zero. Subclasses set lifeTime after calling
 * StartTurret.
 */
using UnityEngine;

namespace Guns
{
	public class TurretBase : MonoBehaviour
	{
		[SerializeField]
		protected float lifeTime;

		protected Transform tf;
		protected Vector3 pos;
		protected Vector3 axis;
		protected Vector3 direction;

		private bool finished;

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

		public virtual void StartTurret(Vector3 pos)
		{
			tf = this.transform;
			tf.position = pos;
			this.pos = pos;
			axis = Game.Axis;
			finished = false;
		}

		public virtual void UpdateTurret()
		{
			lifeTime -= Time.deltaTime;
			// Finished is recomputed on every update, so a flag set elsewhere is overwritten
			// unless lifetime has also run out.
			finished = lifeTime <= 0.0f;
		}
	}
}
