/*
 * Ranged enemy that alternates between two timed states. In Moving it chases the nearest hero for
 * moveTime. In Shooting it stands still facing the hero and fires at it through AllGuns every
 * shootDelay, for shootTime. Timers and stats come from the Balance passed to StartEnemy.
 */
using UnityEngine;

namespace Characters.Enemies
{
  public class ThirdEnemy : EnemyBase
  {
    [Range(0.5f, 5.0f)] [SerializeField] protected float moveTime;
    [Range(0.5f, 5.0f)] [SerializeField] protected float shootTime;
    [Range(0.1f, 1.0f)] [SerializeField] private float shootDelay;
    private float delayTillShoot;

    [SerializeField] private Animator animator;

    private Guns.AllGuns guns;

    private State state;
    private float currentStateLeftTime;

    public override void StartEnemy(Balance balance = null)
    {
      base.StartEnemy();
      type = EnemyType.Third;
      state = State.Moving;
      // This is set before moveTime is copied from Balance below, so the first Moving phase uses
      // the value moveTime held before: the serialized one, or the one from the object's previous
      // use.
      currentStateLeftTime = moveTime;

      guns = Guns.AllGuns.Instance;

      damage = balance.thirdEnemyDamage;
      health = balance.thirdEnemyHealth;
      movement.Speed = balance.thirdEnemySpeed;

      moveTime = balance.thirdEnemyMoveTime;
      shootTime = balance.thirdEnemyShootTime;
      shootDelay = balance.thirdEnemyShootDelay;

      health *= game.HeroesCount;
      prevHealth = health;

      animator.SetBool("running", true);

      InitRenderer();
    }

    // =============================================================

    public override void UpdateEnemy()
    {
      CheckNearest();
      currentStateLeftTime -= Time.deltaTime;

      switch(state)
      {
        case State.Moving:
          if(currentStateLeftTime > 0f)
          {
            movement.MoveToDestination(nearest.position);
            movement.UpdateMovement();
          }
          else
          {
            currentStateLeftTime = shootTime;
            state = State.Shooting;
            // Zero makes the first shot fire on the first Shooting update.
            delayTillShoot = 0f;

            animator.SetBool("running", false);
          }
          break;

        case State.Shooting:
          Vector3 myPos = transform.position;
          Vector3 toNearest = nearest.position - myPos;
          // Turns 180 degrees around y to face a hero on the left. The shot angle comes from the
          // offset vector, not from this rotation.
          transform.eulerAngles = Vector3.up * (toNearest.x < 0 ? 180.0f : 0.0f);

          if(currentStateLeftTime > 0f)
          {
            delayTillShoot -= Time.deltaTime;
            if(delayTillShoot < 0f)
            {
              delayTillShoot = shootDelay;
              // The angle is in radians from Atan2 of the offset to the hero, so straight up is
              // π/2. With shootTime 2 and shootDelay 0.5, a phase fires about four shots.
              guns.Shoot(false, myPos, Mathf.Atan2(toNearest.y, toNearest.x));
            }
          }
          else
          {
            currentStateLeftTime = moveTime;
            state = State.Moving;

            animator.SetBool("running", true);
          }
          break;
      }

      UpdateDamageDealing();
    }

    public override void DealDamage(float value)
    {
      base.DealDamage(value);

      if(killed)
      {
        game.IncScore(Balance.Instance.thirdEnemyHealth);
      }
    }

    // =============================================================
  }
}
