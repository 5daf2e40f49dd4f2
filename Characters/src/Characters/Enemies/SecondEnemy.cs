/*
 * Contact enemy: it chases the nearest hero, and on touching one it deals its damage once and
 * marks itself killed. Enemies then handles the death with a flash and an explosion.
 */
using UnityEngine;

namespace Characters.Enemies
{
  public class SecondEnemy : EnemyBase
  {
    public override void StartEnemy(Balance balance = null)
    {
      base.StartEnemy();
      type = EnemyType.Second;

      damage = balance.secondEnemyDamage;
      health = balance.secondEnemyHealth;
      movement.Speed = balance.secondEnemySpeed;

      health *= game.HeroesCount;
      prevHealth = health;

      InitRenderer();
    }

    // =============================================================

    public override void UpdateEnemy()
    {
      CheckNearest();

      movement.MoveToDestination(nearest.position);
      movement.UpdateMovement();

      UpdateDamageDealing();
    }

    // =============================================================

    public override void HeroEntered(CharacterBase hero)
    {
      // killed is set directly rather than through DealDamage, so this death adds no score.
      killed = true;
      hero.DealDamage(damage);
    }

    public override void DealDamage(float value)
    {
      base.DealDamage(value);

      if(killed)
      {
        game.IncScore(Balance.Instance.secondEnemyHealth);
      }
    }

    // =============================================================
  }
}
