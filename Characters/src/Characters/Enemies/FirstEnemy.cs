/*
 * Melee enemy: it chases the nearest hero, stops and attacks while a hero is in contact, and
 * resumes chasing once that hero is killed. Its stats come from the Balance passed to StartEnemy,
 * which must not be null.
 */
using UnityEngine;

namespace Characters.Enemies
{
  public class FirstEnemy : EnemyBase
  {
    [SerializeField] protected Animator animator;

    public override void StartEnemy(Balance balance = null)
    {
      base.StartEnemy();
      type = EnemyType.First;

      // Clears an attack pose left over from the object's previous use in the pool.
      animator.SetBool("attack", false);

      damage = balance.firstEnemyDamage;
      health = balance.firstEnemyHealth;
      movement.Speed = balance.firstEnemySpeed;

      // Health scales with the number of heroes: 10 with two heroes gives 20.
      health *= game.HeroesCount;
      prevHealth = health;

      InitRenderer();

      hero = null;
    }

    // =============================================================

    public override void UpdateEnemy()
    {
      CheckNearest();

      if (hero != null)
      {
        hero.DealDamage(damage);

        if(hero.Killed)
        {
          HeroExit();
        }
      }
      else
      {
        movement.MoveToDestination(nearest.position);
        movement.UpdateMovement();
      }

      UpdateDamageDealing();
    }

    // =============================================================

    public override void HeroEntered(CharacterBase hero)
    {
      base.HeroEntered(hero);
      animator.SetBool("attack", true);
    }

    public override void HeroExit()
    {
      base.HeroExit();
      animator.SetBool("attack", false);
    }

    public override void DealDamage(float value)
    {
      base.DealDamage(value);

      if(killed)
      {
        // Score uses the unscaled Balance health, whatever the hero count.
        game.IncScore(Balance.Instance.firstEnemyHealth);
      }
    }

    // =============================================================
  }
}
