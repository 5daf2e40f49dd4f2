/*
 * Owns every turret, laser and bullet in play and advances them once per frame from Game's call to
 * UpdateGuns, destroying each one as soon as it reports Finished. Heroes spawn turrets through it,
 * other code adds lasers and fires bullets, and Game links the two heroes with a timed super laser
 * whose ends follow both heroes every frame. Free destroys everything between rounds. The lists
 * are created in Awake and Balance is cached in Start, and Shoot and AddSuperLaser rely on that
 * cached Balance.
 */
namespace Guns
{
	using UnityEngine;
    using Characters.Hero;
	using System.Collections.Generic;

	public class AllGuns : MonoBehaviour
	{
		private static AllGuns instance;

		/// <summary>
		/// The inspector value is replaced from Balance in Start and again at each AddSuperLaser.
		/// </summary>
		[SerializeField]
		private float superLaserDuration = 3.0f;

		[SerializeField]
		protected GameObject laserTurrentPrefab;

		[SerializeField]
		protected GameObject shootingTurretPrefab;

		[SerializeField]
		private GameObject laserPrefab;

		[SerializeField]
		protected GameObject heroBullet;

		[SerializeField]
		protected GameObject enemyBullet;

		List<TurretBase> turrets;
		List<Laser> lasers;
		List<Bullet> bullets;

		// Fields
		private bool superLaserSpawned;
		private Laser superLaser;
		private float superLaserLeft;
		private Balance balance;

		private Transform firstHeroTransform;
		private Transform secondHeroTransform;

		public static AllGuns Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// Game passes this to the camera update each frame.
		/// </summary>
		public bool HasLasers
		{
			get { return lasers.Count > 0; }
		}
		
		// MonoBehaviour
		void Awake()
		{
			instance = this;
			
			turrets = new List<TurretBase>();
			lasers = new List<Laser>();
			bullets = new List<Bullet>();
		}
		
		void Start()
		{
			balance = Balance.Instance;
			
			superLaserDuration = balance.superLaserDuration;
		}
		
		// Public
		public void UpdateGuns()
		{
			// Each of the three loops removes in place: after a finished object is destroyed, i
			// and n step back so the next item, now at index i, is not skipped.
			for (int i = 0, n = turrets.Count; i < n; i++)
			{
				turrets[i].UpdateTurret();
				
				if (turrets[i].Finished)
				{
					Destroy(turrets[i].gameObject);
					turrets.RemoveAt(i);
					i--;
					n--;
				}
			}
			
			for (int i = 0, n = lasers.Count; i < n; i++)
			{
				lasers[i].UpdateLaser();
				
				if (lasers[i].Finished)
				{
					Destroy(lasers[i].gameObject);
					lasers.RemoveAt(i);
					i--;
					n--;
				}
			}
			
			for (int i = 0, n = bullets.Count; i < n; i++)
			{
				bullets[i].UpdateBullet();
				
				if (bullets[i].Finished)
				{
					Destroy(bullets[i].gameObject);
					bullets.RemoveAt(i);
					i--;
					n--;
				}
			}
			
			// The super laser counts down its own timer and is re-aimed from the first hero to the
			// second every frame until it expires.
			if (superLaserSpawned)
			{
				superLaserLeft -= Time.deltaTime;
				if (superLaserLeft <= 0.0f)
				{
					Destroy(superLaser.gameObject);
					superLaserSpawned = false;
				}
				else
				{
					superLaser.StartPos = firstHeroTransform.position;
					superLaser.DestPos = secondHeroTransform.position;
					superLaser.UpdateLaser();
				}
			}
		}
		
		public void SpawnLaserTurret(Hero hero)
		{
			LaserTurret turret = Instantiate(laserTurrentPrefab).GetComponent<LaserTurret>();
			turret.StartTurret(hero.transform.position);
			turret.Hero = hero;
			turrets.Add(turret);
		}
		
		public void SpawnShootingTurret(Hero hero)
		{
			ShootingTurret turret = Instantiate(shootingTurretPrefab).GetComponent<ShootingTurret>();
			turret.StartTurret(hero.transform.position);
			turrets.Add(turret);
		}
		
		public Laser AddLaser()
		{
			Laser laser = Instantiate(laserPrefab).GetComponent<Laser>();
			laser.StartLaser(false);
			lasers.Add(laser);
			return laser;
		}
		
		/// <summary>
		/// When called while the laser is active, it keeps the existing laser and only resets the
		/// timer and the hero targets, so a second super pizza extends the laser rather than adding
		/// another.
		/// </summary>
		public void AddSuperLaser(Transform firstHeroTransform, Transform secondHeroTransform)
		{
			superLaserDuration = balance.superLaserDuration;
			
			this.firstHeroTransform = firstHeroTransform;
			this.secondHeroTransform = secondHeroTransform;
			
			if (!superLaserSpawned)
			{
				superLaser = Instantiate(laserPrefab).GetComponent<Laser>();
				superLaser.StartLaser(true);
			}
			
			superLaserSpawned = true;
			superLaserLeft = superLaserDuration;
		}
		
		public void RemoveSuperLaser()
		{
			if (superLaserSpawned)
			{
				Destroy(superLaser.gameObject);
				superLaserSpawned = false;
			}
		}
		
		public void Shoot(bool ownerIsHero, Vector3 startPos, float angle)
		{
			// The owner picks both the prefab and the Balance speed, lifetime and damage.
			Bullet bullet = Instantiate(ownerIsHero ? heroBullet : enemyBullet).GetComponent<Bullet>();
			ElriNex.CommonTools.Activate(bullet);
			if (ownerIsHero)
			{
				bullet.StartBullet(ownerIsHero, startPos, angle, balance.heroBulletSpeed,
				                   balance.heroBulletLifetime, balance.heroBulletDamage);
			}
			else
			{
				bullet.StartBullet(ownerIsHero, startPos, angle, balance.enemyBulletSpeed,
				                   balance.enemyBulletLifetime, balance.enemyBulletDamage);
			}
			bullets.Add(bullet);
		}
		
		/// <summary>
		/// Everything is destroyed rather than pooled, including an active super laser.
		/// </summary>
		public void Free()
		{
			if (turrets != null && turrets.Count > 0)
			{
				foreach (TurretBase turret in turrets)
				{
					Destroy(turret.gameObject);
				}
				turrets.Clear();
			}
			
			if (lasers != null && lasers.Count > 0)
			{
				foreach (Laser laser in lasers)
				{
					Destroy(laser.gameObject);
				}
				lasers.Clear();
			}
			
			if (bullets != null && bullets.Count > 0)
			{
				foreach (Bullet bullet in bullets)
				{
					Destroy(bullet.gameObject);
				}
				bullets.Clear();
			}
			
			if (superLaserSpawned)
			{
				Destroy(superLaser.gameObject);
				superLaserSpawned = false;
			}
		}
	}
}
