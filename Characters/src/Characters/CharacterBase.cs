/*
 * Shared base for characters: it tracks health and a killed flag, and flashes the sprite while
 * health is falling by swapping its material shader between a GUI-text shader and the sprite's
 * own. EnemyBase and its subtypes call InitRenderer when an instance (re)starts and
 * UpdateDamageDealing on each update.
 */
using UnityEngine;

namespace Characters
{
  public class CharacterBase : MonoBehaviour
  {
    protected const int SWITCH_SHADER_FRAMES_ENEMIES = 15;
    protected const int SWITCH_SHADER_FRAMES_HERO = 4;

    [SerializeField] protected float health;

    protected bool killed;

    [SerializeField] protected SpriteRenderer spriteRenderer;

    protected Shader shaderGUItext;
    protected Shader shaderSpritesDefault;
    protected float prevHealth;
    protected bool dealingDamage;
    protected bool wasDealingDamage;
    
    public float Health { get { return health; } }
    public bool Killed { get { return killed; } }

    // =============================================================

    public virtual void DealDamage( float value )
    {
      // killed is only ever set here; EnemyBase.StartEnemy clears it when a pooled instance
      // restarts.
      health -= value;
      if (health <= 0)
        killed = true;
    }

    // =============================================================

    protected virtual void UpdateDamageDealing()
    {
      // Damage is detected by comparing against last update's health rather than inside
      // DealDamage. Any drop counts, so prevHealth must be reset whenever health is assigned.
      dealingDamage = (prevHealth > health);
      prevHealth = health;

      if(dealingDamage)
      {
        // Switches every 15 frames: frames 0–14 show the flash shader, frames 15–29 the normal
        // one, and so on.
        if (Time.frameCount / SWITCH_SHADER_FRAMES_ENEMIES % 2 == 0)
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
        // Restores the normal shader once, on the first update without damage.
        if(wasDealingDamage)
        {
          spriteRenderer.material.shader = shaderSpritesDefault;
          spriteRenderer.color = Color.white;
        }
      }

      wasDealingDamage = dealingDamage;
    }

    protected virtual void InitRenderer()
    {
      if(shaderGUItext == null)
      {
        shaderGUItext = Game.ShaderGUIText;
      }

      // Caches the sprite's shader on the first call, so that call must happen while the material
      // still has its normal shader.
      if(shaderSpritesDefault == null)
        shaderSpritesDefault = spriteRenderer.material.shader;

      spriteRenderer.material.shader = shaderSpritesDefault;
      spriteRenderer.color = Color.white;
    }

    // =============================================================
  }
}
