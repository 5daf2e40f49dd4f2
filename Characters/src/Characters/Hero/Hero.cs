/*
 * Drives one player-controlled hero frame by frame. Game calls UpdateHero, which refills mana,
 * advances the attached HeroMovement, sets the animator's running flag when the movement state
 * changes, reads turret hotkeys and plays the damage flash. RestartHero pulls every tunable from
 * Balance.Instance and has to run before the hero acts, since it fills the costs, the mana and the
 * cached transform. Mana is the shared budget: it refills over time and from pizzas, and
 * SpawnLaserTurret and SpawnShootingTurret spend it and pass the spawn on to AllGuns. The
 * ControllerType setter keeps the movement component and the sprite in step with the control
 * scheme.
 */
namespace Characters.Hero
{
	using UnityEngine;
	using ElriNex;
	using Characters.Enemies;
	using Guns;

	public class Hero : CharacterBase
	{
		// Member Fields
        private const float DEALING_DAMAGE_INDICATION = 0.2f;
		private HeroMovement movement;
		private AllGuns guns;
		private Transform tf;
        /// <summary>
        /// Movement state from the previous frame. UpdateHero compares against it so the animator's
        /// running flag is only written on transitions.
        /// </summary>
        private MovementState prevState;
		[SerializeField]
		protected Animator animator;

		private HeroControllerType controllerType;
		private float maxHealth;
		private float mana;
		private float maxMana;
		private float manaPerSec;

		private float pizzaManaCost;
        private float pizzaHealthCost;
        private float laserTurretCost;
		private float shootingTurretCost;

        [SerializeField]
        protected Sprite firstHeroSprite;

        [SerializeField]
        protected Sprite secondHeroSprite;


		// Properties
		public Vector3 Pos { get { return tf.position; } }
		public float Mana { get { return mana; } }
		public float MaxMana { get { return maxMana; } }

		private float dealingDamageLeft;

		/// <summary>
		/// Count of turrets actually placed since RestartHero; on a loss Game reports the first
		/// hero's counts to analytics.
		/// </summary>
		int spawnedLasers;
		public int SpawnedLasers { get { return spawnedLasers; } }

		int spawnedTurrets;
		public int SpawnedTurrets { get { return spawnedTurrets; } }

		public HeroControllerType ControllerType
		{ 
			get { return controllerType; }
			// Forwards the scheme to movement and picks the sprite, so the right hot-seat player
			// gets the second sprite and every other scheme the first. Movement must already be
			// set by Awake.
			set
			{
				controllerType = value;
				movement.ControllerType = controllerType;

				if (controllerType == HeroControllerType.RightHotSeat)
				{
					spriteRenderer.sprite = secondHeroSprite;
				}
				else
				{
					spriteRenderer.sprite = firstHeroSprite;
				}
			}
		}

		// MonoBehaviour
		private void Awake()
		{
			movement = GetComponent<HeroMovement>();
		}

		private void Start()
		{
			RestartHero();
		}
		
		// Public
		public void RestartHero()
		{
			Balance gameSettings = Balance.Instance;
			movement.Speed = gameSettings.heroSpeed;
			maxHealth = health = gameSettings.heroHealth;
			maxMana = gameSettings.heroMaxMana;
			manaPerSec = gameSettings.heroManaPerSec;

			pizzaManaCost = gameSettings.pizzaManaCost;
			pizzaHealthCost = gameSettings.pizzaHealthCost;
			laserTurretCost = gameSettings.laserTurretCost;
			shootingTurretCost = gameSettings.shootingTurretCost;

			guns = AllGuns.Instance;

			tf = transform;
            // Matches the running flag cleared below, so the next UpdateHero only turns running on
            // once movement reports an unreached destination.
            prevState = MovementState.ReachedDestination;

			animator.SetBool("running", false);

			mana = maxMana;

            killed = false;

			movement.Restart();
			movement.MoveToDestination(Vector3.zero);

            InitRenderer();
			// Clears any damage flash left over from the previous round.
			spriteRenderer.material.shader = shaderSpritesDefault;
			spriteRenderer.color = Color.white;
            wasDealingDamage = false;

			spawnedLasers = spawnedTurrets = 0;
		}

		public void UpdateHero()
		{
			// Binds movement here if UpdateHero runs before Awake has filled it.
			if (movement == null)
			{
				Awake();
			}

			// Regeneration scales with frame time: at 5 mana per second and a 0.02 s frame, mana
			// gains 0.1 and is then capped at maxMana.
			mana += manaPerSec * Time.deltaTime;

			if (mana > maxMana)
			{
				mana = maxMana;
			}

			movement.UpdateMovement();

			// Only changes of state touch the animator. NoDestination and ReachedDestination both
			// count as standing.
			switch (movement.State)
			{
				case MovementState.UnreachedDestination:
					if (prevState != MovementState.UnreachedDestination)
					{
						animator.SetBool("running", true);
					}
					break;

				case MovementState.NoDestination:
				case MovementState.ReachedDestination:
					if (prevState == MovementState.UnreachedDestination)
					{
						animator.SetBool("running", false);
					}
					break;
			}

			prevState = movement.State;

			// spawn guns
			CheckTurretSpawnKeys();

			UpdateDamageDealing();
		}

         public override void DealDamage(float value)
        {
            base.DealDamage(value);
            // Each hit restarts the flash window that UpdateDamageDealing counts down.
            dealingDamageLeft = DEALING_DAMAGE_INDICATION;
            wasDealingDamage = true;
        }

		protected override void UpdateDamageDealing()
		{
			dealingDamageLeft -= Time.deltaTime;
			
			if (dealingDamageLeft > 0.0f)
			{
				// Integer division groups frames into blocks of SWITCH_SHADER_FRAMES_HERO. The
				// parity of the block index alternates between the GUI text shader and the normal
				// sprite shader, which makes the hero blink.
				if (Time.frameCount / SWITCH_SHADER_FRAMES_HERO % 2 == 0)
				{
					spriteRenderer.material.shader = shaderGUItext;
					spriteRenderer.color = Color.white;
				}
				else
				{
					spriteRenderer.material.shader = shaderSpritesDefault;
					spriteRenderer.color = Color.white;
				}
			}
			else
			{
				// wasDealingDamage makes the normal look come back once when the window ends, not
				// on every frame.
				if (wasDealingDamage)
				{
					spriteRenderer.material.shader = shaderSpritesDefault;
					spriteRenderer.color = Color.white;
                    wasDealingDamage = false;
				}
			}
		}

        /// <summary>
        /// Game calls this when pausing so a hero does not stay frozen mid-flash.
        /// </summary>
        public void ShowNormalSprite()
        {
            spriteRenderer.material.shader = shaderSpritesDefault;
            spriteRenderer.color = Color.white;
        }

		// TriggerHandling 
		private void OnTriggerEnter2D(Collider2D other)
		{
			if (other.gameObject.tag == "Enemy")
			{
				EnemyBase enemy = other.GetComponent<EnemyBase>();
				enemy.HeroEntered(this);				
			}
			else
			if (other.gameObject.tag == "Pizza")
			{
				// Marking the pizza eaten lets Game.UpdatePizzas return it to the pool. Mana and
				// health are each capped after the bonus is added.
				other.GetComponent<Pizza>().Eaten = true;
				mana += pizzaManaCost;
				health += pizzaHealthCost;
				if (mana > maxMana)
				{
					mana = maxMana;
				}

				if (health > maxHealth)
				{
					health = maxHealth;
				}

				// A super pizza calls Game.SpawnSuperLaser, which links the two heroes.
				if (other.GetComponent<Pizza>().Super)
				{
					Game.Instance.SpawnSuperLaser();
				}
			}
          }

		private void OnTriggerExit2D(Collider2D other)
		{
			if (other.gameObject.tag == "Enemy")
			{
				other.GetComponent<EnemyBase>().HeroExit();
			}
		}

		// Protected & Private
		private void CheckTurretSpawnKeys()
		{
			if (Game.Instance.MobileBuild)
			{
				// mobile
			}

			// Single and Mobile accept both key pairs. Hot-seat players each get their own pair:
			// C/V for the left player, O/P for the right.
			switch (controllerType)
			{

				case HeroControllerType.Single:
				case HeroControllerType.Mobile:
					if (Input.GetKeyDown(KeyCode.C) || Input.GetKeyDown(KeyCode.O))
					{
						SpawnLaserTurret();
					}
					if (Input.GetKeyDown(KeyCode.V) || Input.GetKeyDown(KeyCode.P))
					{
						SpawnShootingTurret();
					}
					break;
						
				case HeroControllerType.LeftHotSeat:
					if (Input.GetKeyDown(KeyCode.C))
					{
						SpawnLaserTurret();
					}
					if (Input.GetKeyDown(KeyCode.V))
					{
						SpawnShootingTurret();
					}
					break;
					
				case HeroControllerType.RightHotSeat:
					if (Input.GetKeyDown(KeyCode.O))
					{
						SpawnLaserTurret();
					}
					if (Input.GetKeyDown(KeyCode.P))
					{
						SpawnShootingTurret();
					}
					break;
			}
		}	

		public void SpawnLaserTurret()
		{
			// A turret is placed only when mana covers the full cost. With 30 mana and a cost of
			// 30 the spawn succeeds and mana drops to 0; with less, nothing happens.
			if (mana - laserTurretCost >= 0.0f)
			{
				mana -= laserTurretCost;
				guns.SpawnLaserTurret(this);
				spawnedLasers++;
			}	
		}

		public void SpawnShootingTurret()
		{
			if (mana - shootingTurretCost >= 0.0f)
			{
				mana -= shootingTurretCost;
				guns.SpawnShootingTurret(this);
				spawnedTurrets++;
			}	
		}
	}
}
