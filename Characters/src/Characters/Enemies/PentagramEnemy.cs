/*
 * Caster enemy: it walks to the slot position given by Destination. Once its movement no longer
 * reports the destination as unreached, it starts casting a single time, showing particles and
 * adding itself to Enemies.CastingCount. It keeps casting until killed, when Enemies takes it off
 * the count and frees its slot.
 */
using UnityEngine;

namespace Characters.Enemies
{
  public class PentagramEnemy : EnemyBase
  {
    [SerializeField] private Animator animator;
    [SerializeField] private GameObject particles;
    private Vector3 destination;
    private bool casting;
    public Vector3 Destination 
    { 
      get 
      { 
        return destination; 
      } 
      set 
      { 
        destination = value;
        // Sends the target to movement at once, so StartEnemy must already have fetched the
        // movement component.
        movement.MoveToDestination(destination);
      } 
    }

    public int PositionID { get; set; }

    public bool Casting
    {
      get
      {
        return casting;
      }
    }
    // =============================================================

    public override void StartEnemy(Balance balance = null)
    {
      base.StartEnemy();
      type = EnemyType.Pentagram;

      // Health is not scaled by hero count for casters.
      health = balance.pentragramEnemyHealth;
      prevHealth = health;
      movement.Speed = balance.pentragramEnemySpeed;

      animator.SetBool("casting", false);
      // Cleared on reuse, so a pooled caster is counted again only when it reaches its new slot.
      casting = false;

      ElriNex.CommonTools.Deactivate(particles);
    }
    

    // =============================================================

    public override void UpdateEnemy()
    {
      if (movement.State != MovementState.UnreachedDestination)
      {
        // The casting flag stops the count from rising again on later updates.
        if(!casting)
        {
          animator.SetBool("casting", true);
          casting = true;
          Enemies.Instance.CastingCount++;
          ElriNex.CommonTools.Activate(particles);
        }
      }
      else
      {
        movement.MoveToDestination(destination);
        movement.UpdateMovement();
      }

      UpdateDamageDealing();
    }

    public override void DealDamage(float value)
    {
      base.DealDamage(value);

      if(killed)
      {
        game.IncScore(Balance.Instance.pentragramEnemyHealth);
      }
    }

    // =============================================================
  }
}
