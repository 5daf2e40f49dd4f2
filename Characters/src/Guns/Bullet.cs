/*
 * Moves a projectile in a straight line for a limited time and damages an opposing character it
 * touches. StartBullet must be called before UpdateBullet. The owner flag picks whether "Enemy" or
 * "Hero" tagged colliders are hit, and Finished signals when the bullet has expired or struck.
 */
using Characters;
using UnityEngine;

namespace Guns
{
	public class Bullet : MonoBehaviour
	{
		[Range (1.0f, 20.0f)]
		[SerializeField]
		protected float speed;
		[Range (0.1f, 10.0f)]
		[SerializeField]
		protected float lifeTime;
		[SerializeField]
		private float damage;

		private bool finished;
		private Vector3 direction;

		private Transform tf;

		private bool ownerIsHero;

		public bool Finished
		{
			get
			{
				return this.finished;
			}
		}

		public void StartBullet(bool ownerIsHero, Vector3 startPos, float angle, float speed, float lifeTime, float damage)
		{
			this.speed = speed;
			this.lifeTime = lifeTime;
			this.damage = damage;
			this.ownerIsHero = ownerIsHero;
			// Angle is in radians; velocity is precomputed as unit direction times speed and
			// scaled by frame time in UpdateBullet.
			direction = new Vector3 (Mathf.Cos (angle), Mathf.Sin (angle), 0.0f) * speed;
			tf = this.transform;
			tf.position = startPos;
		}

		public void UpdateBullet()
		{
			lifeTime -= Time.deltaTime;
			// Lifetime counts down by frame time; once it is below zero the bullet stops moving
			// and only reports Finished.
			if (lifeTime < 0.0f)
			{
				finished = true;
			}
			else
			{
				tf.position += direction * Time.deltaTime;
			}
		}

		private void OnTriggerEnter2D(Collider2D other)
		{
			if ((ownerIsHero && other.tag == "Enemy") || (!ownerIsHero && other.tag == "Hero"))
			{
				other.GetComponent<CharacterBase>().DealDamage(damage);
				finished = true;
				VFX.Instance.AddExplosionAt(other.transform.position, 0.4f, true);
			}
		}
	}
}
