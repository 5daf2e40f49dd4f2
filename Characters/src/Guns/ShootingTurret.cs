/*
 * Fixed turret that fires bullets at the nearest enemy on a delay until its bullet count is spent,
 * then explodes and finishes. Count and delay come from Balance at start. This override does not
 * count down lifetime, so only the bullet count ends the turret.
 */
using Characters.Enemies;
using UnityEngine;

namespace Guns
{
	public class ShootingTurret : TurretBase
	{
		private float shootDelay;
		private float leftShootDelay;
		private int leftBulletsCount;

		private Enemies enemies;
		private AllGuns guns;

		public override void StartTurret(Vector3 pos)
		{
			base.StartTurret (pos);
			lifeTime = Balance.Instance.shootingTurretLifetime;
			leftBulletsCount = Balance.Instance.shootingTurretBulletsCount;
			shootDelay = Balance.Instance.shootingTurretDelay;
			// Zero so the first shot fires on the first update that sees an enemy.
			leftShootDelay = 0.0f;
			enemies = Enemies.Instance;
			guns = AllGuns.Instance;
		}

		public override void UpdateTurret()
		{
			leftShootDelay -= Time.deltaTime;
			if (leftShootDelay <= 0.0f)
			{
				if (!enemies.Exist)
				{
					// With no enemies the delay stays expired, so the turret fires as soon as one
					// appears.
					return;
				}
				guns.Shoot (true, pos, AngleToNearest());
				leftBulletsCount--;
				if (leftBulletsCount <= 0)
				{
					Finished = true;
					VFX.Instance.AddExplosionAt (pos, 0.5f, true);
				}
				else
				{
					leftShootDelay = shootDelay;
				}
			}
		}

		private float AngleToNearest()
		{
			direction = enemies.GetNearestToPos (pos) - pos;
			return Mathf.Atan2 (direction.y, direction.x);
		}
	}
}
