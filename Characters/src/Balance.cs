/*
 * Holds the tuning values for heroes, enemies, spawning and guns as inspector-edited fields on one
 * scene object, reachable through the static Instance that Awake sets. Other objects read the
 * public fields directly, and the enemy manager copies its share again on every update, so edits
 * made while playing take effect at once.
 */
using UnityEngine;

/// <summary>The game driving settings storage.</summary>
public class Balance : MonoBehaviour
{
  /// <summary>
  /// Null until Awake has run.
  /// </summary>
  public static Balance Instance { get { return instance; } }
  private static Balance instance;

  [Header("Hero")]
  [SerializeField] public float heroSpeed;
  [SerializeField] public float heroHealth;
  [SerializeField] public float heroMaxMana;
  [SerializeField] public float heroManaPerSec;

  [SerializeField] public float pizzaManaCost;
  [SerializeField] public float pizzaHealthCost;

  [Header("Enemies all")]
  [Range(0.0f, 2.0f)] [SerializeField] public float spawnDelay;
  [Range(0.0f, 1.0f)] [SerializeField] public float firstProbability;
  /// <summary>
  /// A single draw in [0,1] is checked against thirdProbability first, then secondProbability. With
  /// 0.5 and 0.8, draws of 0.3, 0.6 and 0.9 spawn the first, second and third enemy.
  /// </summary>
  [Range(0.0f, 1.0f)] [SerializeField] public float secondProbability;
  [Range(0.0f, 1.0f)] [SerializeField] public float thirdProbability;

  [Header("First enemy")]
  [SerializeField] public float firstEnemySpeed;
  [SerializeField] public float firstEnemyHealth;
  [SerializeField] public float firstEnemyDamage;

  [Header("Second enemy")]
  [SerializeField] public float secondEnemySpeed;
  [SerializeField] public float secondEnemyHealth;
  [SerializeField] public float secondEnemyDamage;

  [Header("Third enemy")]
  [SerializeField] public float thirdEnemySpeed;
  [SerializeField] public float thirdEnemyHealth;
  [SerializeField] public float thirdEnemyDamage;
  [Range(0.5f, 5.0f)] [SerializeField] public float thirdEnemyMoveTime;
  [Range(0.5f, 5.0f)] [SerializeField] public float thirdEnemyShootTime;
  [Range(0.1f, 1.0f)] [SerializeField] public float thirdEnemyShootDelay;

  [Header("Pentragram enemy")]
  [SerializeField] public float pentragramEnemySpeed;
  [SerializeField] public float pentragramEnemyHealth;

  [Header("Guns")]
  [SerializeField] public float superLaserDuration;
  [SerializeField] public float laserTurretCost;
  [SerializeField] public float shootingTurretCost;
  [SerializeField] public float laserDps;
  [SerializeField] public float laserTurretLifetime;
  [SerializeField] public float shootingTurretLifetime;
  [SerializeField] public float shootingTurretDelay;
  [SerializeField] public int shootingTurretBulletsCount;
  
  [SerializeField] public float heroBulletSpeed;
  [SerializeField] public float heroBulletLifetime;
  [SerializeField] public float heroBulletDamage;

  [SerializeField] public float enemyBulletSpeed;
  [SerializeField] public float enemyBulletLifetime;
  [SerializeField] public float enemyBulletDamage;

  [SerializeField] public float explodeDuration = 2.15f;
  public float explodeShakeMoment = 1.0f;

  /// <summary>
  /// Sets the casting rate: each caster adds 100 / (fullPentagramTime × 5) progress per second.
  /// With 8, all five casters together fill the meter in 8 seconds, and a lone caster takes 40.
  /// </summary>
  [SerializeField] public float fullPentagramTime = 8.0f;

  /// <summary>
  /// With two heroes, every kill whose running count is a multiple of this spawns a super pizza (5
  /// gives kills 5, 10 and 15). It must be above zero then, since it is used as a modulo divisor.
  /// </summary>
  [SerializeField] public int killedForSuperPizza = 5;

  // ==========================================

  private void Awake()
  {
    instance = this;
  }
}
