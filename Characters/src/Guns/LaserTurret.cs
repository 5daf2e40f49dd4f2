/*
 * Fixed turret that keeps a laser from AllGuns aimed at a hero, and marks both finished when its
 * lifetime runs out or the hero is killed. Hero must be set before UpdateTurret runs.
 */
using Characters.Hero;
using UnityEngine;

namespace Guns
{
	public class LaserTurret : TurretBase
	{
		private Hero hero;
		private Laser laser;

		public Hero Hero
		{
			set
			{
				hero = value;
			}
		}

		public override void StartTurret(Vector3 pos)
		{
			base.StartTurret (pos);
			this.name = "Laser_turret";
			laser = AllGuns.Instance.AddLaser ();
			laser.StartPos = pos;
			// Lifetime is set after the base call, because StartTurret does not touch lifeTime.
			lifeTime = Balance.Instance.laserTurretLifetime;
		}

		public override void UpdateTurret()
		{
			// The base call counts down lifetime and updates Finished before it is checked below.
			base.UpdateTurret ();
			if (hero.Killed)
			{
				this.Finished = true;
				laser.Finished = true;
				return;
			}
			if (this.Finished)
			{
				laser.Finished = true;
			}
			if (hero != null)
			{
				laser.DestPos = hero.Pos;
				direction = hero.Pos - pos;
				tf.eulerAngles = Mathf.Atan2 (direction.y, direction.x) * axis;
			}
		}
	}
}
