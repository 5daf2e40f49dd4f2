/*
 * Common lifecycle for pooled enemies. StartEnemy resets state on each reuse, picks the nearest
 * hero as the target and resets the damage flash. UpdateEnemy moves toward that target and damages
 * any hero in contact, which HeroEntered and HeroExit set and clear. Subclasses call
 * base.StartEnemy() without a Balance and then set their own stats.
 */
using UnityEngine;
using Characters;

namespace Characters.Enemies
{
  public class EnemyBase : CharacterBase
  {
    [SerializeField] protected float damage = 1.0f;

    protected BaseMovement movement;

    protected Game game;
    protected CharacterBase hero = null;
    protected EnemyType type;

    protected Transform nearest;
    protected Transform tf;

    protected const int CHECK_NEAREST_HERO_FRAMES = 4;

    public float Damage { get { return damage; } }

    public EnemyType Type { get { return type; } }

    // =============================================================

    public virtual void StartEnemy(Balance balance = null)
    {
      movement = GetComponent<BaseMovement>();
      if(movement != null)
        movement.InitMovement();

      game = Game.Instance;
      type = EnemyType.Base;

      // Subclasses replace health afterwards and scale it again, so this scaling holds only for
      // enemies that keep their serialized health.
      health *= game.HeroesCount;

      tf = transform;
      nearest = game.GetNearestFor(tf.position);

      killed = false;

      hero = null;

      prevHealth = health;
      dealingDamage = wasDealingDamage = false;

      InitRenderer();
    }

    // =============================================================

    public virtual void UpdateEnemy()
    {
      movement.MoveToDestination(nearest.position);
      movement.UpdateMovement();

      if (hero != null)
      {
        // Applied on every update, so the total contact damage grows with the number of frames the
        // hero stays in contact.
        hero.DealDamage(damage);
      }

      UpdateDamageDealing();
    }

    // =============================================================

    protected virtual void CheckNearest()
    {
      // Refreshes the target every fourth frame. The base UpdateEnemy does not call this; the
      // first, second and third types do.
      if (Time.frameCount % CHECK_NEAREST_HERO_FRAMES == 0)
        nearest = game.GetNearestFor(tf.position);
    }

    // =============================================================

    public virtual void HeroEntered(CharacterBase hero)
    {
      this.hero = hero;
    }

    public virtual void HeroExit()
    {
      this.hero = null;
    }

    public override void DealDamage(float value)
    {
      base.DealDamage(value);
    }
  }
}
