/*
 * Runs every enemy in the level. StartEnemies resets the lists and caches the singletons.
 * UpdateEnemies is then called once per frame: it spawns pooled enemies beyond the screen edges,
 * updates them, and handles kills with explosions, camera effects, pizza drops and a return to the
 * pool. Alongside the regular enemies it keeps up to five casters, one per pentagram slot, which
 * walk to their slot and cast. Each casting caster, counted through CastingCount, fills a shared
 * progress meter, and a full meter loses the game. Free returns everything to the pool.
 */
using System.Collections.Generic;
using ElriNex;
using UnityEngine;

namespace Characters.Enemies
{
  public class Enemies : MonoBehaviour
  {
    public static Enemies Instance { get { return instance; } }
    private static Enemies instance;

    private float spawnDelay = 0.3f;

    private float timeTillNextSpawn;

    private List<EnemyBase> enemies;
    private List<PentagramEnemy> pentagramEnemies;

    /// <summary>
    /// World position of the screen's top-right corner, taken in StartEnemies. With the camera
    /// centred on the origin, these are the field's half-width and half-height.
    /// </summary>
    private Vector3 fieldSize;

    private Cam cam;
    private VFX vfx;
    private Game game;
    private Balance balance;
    private Pool pool;
    
    private int killedEnemies;
    private int killedForSuperPizza = 5;

    protected float firstProbability;
    protected float secondProbability;
    protected float thirdProbability;

    [SerializeField] private bool noSpawn;

    // pentagram stuff
    private float leftPentagramSpawnDelay;


    [SerializeField] private float pentagramSpawnDelay = 1f;

    private Transform[] pentagramPositions;
    /// <summary>
    /// One flag per pentagram slot, true while a caster holds that slot or is walking to it.
    /// </summary>
    private bool[] pentagramExisting;

    private int castingCount;
    /// <summary>
    /// Progress each casting enemy adds per second, out of MAX_CAST.
    /// </summary>
    private float castPerEnemy;
    private const float MAX_CAST = 100;
    private float casted;
    


    [SerializeField] private Animator pentagram;
    [SerializeField] protected SpriteRenderer pentagramRenderer;
    [SerializeField] protected SpriteRenderer progressIndicatorRenderer;

    public bool Exist { get { return enemies.Count > 0 || pentagramEnemies.Count > 0;  } }

    /// <summary>
    /// Incremented by each PentagramEnemy when it starts casting. The setter turns the pentagram
    /// animation on only when the count reaches 1, and UpdateEnemies turns it off when the count
    /// falls back to 0.
    /// </summary>
    public int CastingCount
    {
      get
      {
        return castingCount;
      }
      set
      {
        castingCount = value;
        if(castingCount == 1)
        {
          pentagram.SetBool("casting", true);
        }
      }
    }

    /// <summary>
    /// Fraction of the meter filled, 1 when casted reaches MAX_CAST.
    /// </summary>
    public float CastedProgress
    {
      get
      {
        return casted / MAX_CAST;
      }
    }
    // =============================================================

    private void Awake()
    {
      instance = this;
    }

    // =============================================================

    public void StartEnemies(Transform[] pentPos)
    {
      balance = Balance.Instance;
      pool = Pool.Instance;
      // UpdateBalance reads from balance, so it must run after balance is cached.
      UpdateBalance();

      timeTillNextSpawn = spawnDelay;

      enemies = new List<EnemyBase>();
      pentagramEnemies = new List<PentagramEnemy>();

      fieldSize = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));

      cam = Cam.Instance;
      vfx = VFX.Instance;
      game = Game.Instance;
      killedEnemies = 0;

      castingCount = 0;
      casted = 0;

      // Five slots; slot ids index both this array and pentPos directly.
      pentagramExisting = new bool[5];
      pentagramPositions = pentPos;
      pentagram.SetBool("casting", false);
    }

    private void UpdateBalance()
    {
      spawnDelay = balance.spawnDelay;
      firstProbability = balance.firstProbability;
      secondProbability = balance.secondProbability;
      thirdProbability = balance.thirdProbability;

      killedForSuperPizza = balance.killedForSuperPizza;

      castPerEnemy = MAX_CAST / (balance.fullPentagramTime * 5);

    }

    // =============================================================

    public void DisplayPentagramAnimation()
    {
      pentagram.SetBool("casting", true);

    }

    public void UpdateEnemies()
    {
      progressIndicatorRenderer.color = pentagramRenderer.color;
      UpdateBalance();
    
      // Three casters at 2.5 each add 7.5 per second, filling an empty meter in about 13.3
      // seconds.
      casted += castingCount * castPerEnemy * Time.deltaTime;
      if(casted >= MAX_CAST)
      {
        game.Lose(true);
      }

      // A spawn delay of zero, as MathTools.EqualTo judges it, or the noSpawn switch stops regular
      // spawning. Casters still spawn.
      if (!noSpawn && !MathTools.EqualTo(spawnDelay, 0f))
      {
        timeTillNextSpawn -= Time.deltaTime;
        if( timeTillNextSpawn < 0 )
        {
          timeTillNextSpawn = spawnDelay;
          SpawnEnemy();
        }
      }

      // While any slot is free the caster timer runs. With all five slots held it stays at full,
      // so the next caster arrives a full pentagramSpawnDelay after a slot frees. StartEnemies
      // does not reset this timer.
      if(pentagramEnemies.Count != 5)
      {
        leftPentagramSpawnDelay -= Time.deltaTime;
        if( leftPentagramSpawnDelay <= 0 )
        {
          SpawnPentagramEnemy();
        }
      }
      else
      {
        leftPentagramSpawnDelay = pentagramSpawnDelay;
      }

      int count = enemies.Count;
      // count and i are stepped back after RemoveAt, so the loop visits the element that slides
      // into index i and stops at the new end.
      for (int i = 0; i < count; i++)
      {
        enemies[i].UpdateEnemy();

        if(enemies[i].Killed)
        {
          // Only the second type, which dies on contact, sets off the full-screen flash.
          if (enemies[i].Type == EnemyType.Second)
          {
            cam.Explode();
          }

          switch (enemies[i].Type)
          {
            case EnemyType.Base:
            case EnemyType.First:
              // An enemy still typed Base gets the same small explosion as the first type.
              vfx.AddExplosionAt(enemies[i].transform.position, 0.4f, true);
              break;
            case EnemyType.Second:
              vfx.AddExplosionAt(enemies[i].transform.position, 0.7f, false);
              Sounds.Instance.Play(SfxSound.Dynamite);
              break;
            case EnemyType.Third:
              vfx.AddExplosionAt(enemies[i].transform.position, 1.2f, true);
              break;
            
          }

          killedEnemies++;
          // Only kills in this loop are counted; caster deaths are not. With one hero no super
          // pizza drops and the modulo is never evaluated.
          if (game.HeroesCount == 2 && killedEnemies % killedForSuperPizza == 0)
          {
            game.SpawnPizza(enemies[i].transform.position, true);
          }
          else
          {
            game.SpawnPizza(enemies[i].transform.position, false);
          }

          // Returned to the pool before RemoveAt, while the reference is still at index i.
          PushEnemy(enemies[i]);

          enemies.RemoveAt(i);
          count--;
          i--;
          cam.Shake(1.0f);
        }
      }

      count = pentagramEnemies.Count;
      for (int i = 0; i < count; i++)
      {
        pentagramEnemies[i].UpdateEnemy();

        if(pentagramEnemies[i].Killed)
        {
          // castingCount only includes casters that reached their slot, so only those are taken
          // off it.
          if(pentagramEnemies[i].Casting)
          {
            castingCount--;
            if(castingCount == 0)
            {
              pentagram.SetBool("casting", false);
            }
          }
          // Freeing the slot lets SpawnPentagramEnemy refill it once the delay reset below runs
          // out.
          pentagramExisting[pentagramEnemies[i].PositionID] = false;
          Debug.Log("Finish cast at: " + pentagramEnemies[i].PositionID);
          vfx.AddExplosionAt(pentagramEnemies[i].transform.position, 1.0f, true);

          PushEnemy(pentagramEnemies[i]);
          pentagramEnemies.RemoveAt(i);
          count--;
          i--;
          cam.Shake(1.5f);
          cam.Explode();
          leftPentagramSpawnDelay = pentagramSpawnDelay;
        }
      }
    }

    public void SpawnEnemy()
    {
      Vector3 spawnPos = GetSpawnPos();
      
      EnemyBase enemy;
      // If thirdProbability were at or below secondProbability, the second type could never be
      // picked, because any draw reaching the second threshold meets the third first.
      float rnd = Random.Range(0f, 1f);

      if(rnd >= thirdProbability)
      {
        enemy = pool.Pop(Pool.THIRD_ENEMY).GetComponent<EnemyBase>();
      }
      else if(rnd >= secondProbability)
      {
        enemy = pool.Pop(Pool.SECOND_ENEMY).GetComponent<EnemyBase>();
      }
      else
      {
        enemy = pool.Pop(Pool.FIRST_ENEMY).GetComponent<EnemyBase>();
      }
      
      ElriNex.CommonTools.Activate(enemy);
      // Position is set before StartEnemy because StartEnemy picks the nearest hero from the
      // current position.
      enemy.transform.position = spawnPos;
      enemy.StartEnemy(balance);
      enemies.Add(enemy);
    }

    public void SpawnPentagramEnemy()
    {
      int id = -1;
      for(int i = 0; i < 5; i++)
      {
        if(!pentagramExisting[i])
        {
          id = i;
          break;
        }
      }

      // All five slots are taken, so there is nothing to spawn.
      if (id == -1) return;
      
      Vector3 spawnPos = GetSpawnPos();

      PentagramEnemy enemy = pool.Pop(Pool.PENTRAGRAM_ENEMY).GetComponent<PentagramEnemy>();
      enemy.gameObject.SetActive(true);
      // StartEnemy must run before Destination is set, because the Destination setter calls the
      // movement component that StartEnemy fetches.
      enemy.StartEnemy(balance);
      enemy.transform.position = spawnPos;
      pentagramEnemies.Add(enemy);
      enemy.PositionID = id;
      enemy.Destination = pentagramPositions[id].position;
      pentagramExisting[id] = true;
      leftPentagramSpawnDelay = pentagramSpawnDelay;
    }

    /// <summary>
    /// Places one caster directly on each given transform. Unlike SpawnPentagramEnemy, it sets no
    /// slot, PositionID or Destination and leaves pentagramExisting unchanged.
    /// </summary>
    public void SpawnPentagram(Transform[] pentPos)
    {
      foreach (Transform pos in pentPos)
      {
        PentagramEnemy enemy = pool.Pop(Pool.PENTRAGRAM_ENEMY).GetComponent<PentagramEnemy>();
        enemy.gameObject.SetActive(true);
        enemy.transform.position = pos.position;
        enemy.StartEnemy(balance);
        pentagramEnemies.Add(enemy);
      }
    }

    /// <summary>
    /// Distances are measured in 2D, ignoring z. Casters are scanned first, and ties keep the
    /// earlier find. With no enemies at all it returns Vector3.zero.
    /// </summary>
    public Vector3 GetNearestToPos(Vector3 position)
    {
      float distance = float.MaxValue;
      Vector3 posToRet = Vector3.zero;

      float cdistance = 0;

      foreach(PentagramEnemy pe in pentagramEnemies)
      {
        cdistance = Vector2.Distance(position, pe.transform.position);
        if(cdistance < distance)
        {
          distance = cdistance;
          posToRet = pe.transform.position;
        }
      }

      foreach (EnemyBase e in enemies)
      {
        cdistance = Vector2.Distance(position, e.transform.position);
        if (cdistance < distance)
        {
          distance = cdistance;
          posToRet = e.transform.position;
        }
      }

      return posToRet;
    }

    // =============================================================

    public void Free()
    {
      // The null checks allow this to be called before StartEnemies has created the lists. Slot
      // flags, casting count and progress are left for StartEnemies to reset.
      if(enemies != null && enemies.Count > 0)
      {
        foreach (EnemyBase enemy in enemies)
          PushEnemy(enemy);

        enemies.Clear();
      }

      if(pentagramEnemies != null && pentagramEnemies.Count > 0)
      {
        foreach (PentagramEnemy enemy in pentagramEnemies)
          PushEnemy(enemy);

        pentagramEnemies.Clear();
      }
    
      killedEnemies = 0;
    }

    // =============================================================

    private void PushEnemy(EnemyBase enemy)
    {
      // An enemy whose type is still EnemyType.Base matches no case and is not pushed back.
      switch (enemy.Type)
      {
        case EnemyType.First:
          pool.Push(Pool.FIRST_ENEMY, enemy.gameObject);
          break;
        case EnemyType.Second:
          pool.Push(Pool.SECOND_ENEMY, enemy.gameObject);
          break;
        case EnemyType.Third:
          pool.Push(Pool.THIRD_ENEMY, enemy.gameObject);
          break;
        case EnemyType.Pentagram:
          pool.Push(Pool.PENTRAGRAM_ENEMY, enemy.gameObject);
          break;
      }
    }

    // =============================================================

    private Vector3 GetSpawnPos()
    {
      float padding = 4.0f;

      // Four equal quarters pick the side: r 0.8 gives the left edge, 0.6 the right, 0.3 the top
      // and 0.1 the bottom. The enemy starts 4 units past that edge at a random point along it,
      // with z left at 0.
      float r = UnityEngine.Random.Range(0f, 1f);

      Vector3 v = new Vector3();

      if (r >= 0.75f)
      {
        v.x = -fieldSize.x - padding;
        v.y = UnityEngine.Random.Range(-fieldSize.y, fieldSize.y);
      }
      else if (r >= 0.5f)
      {
        v.x = fieldSize.x + padding;
        v.y = UnityEngine.Random.Range(-fieldSize.y, fieldSize.y);
      }

      else if (r >= 0.25f)
      {
        v.x = UnityEngine.Random.Range(-fieldSize.x, fieldSize.x);
        v.y = fieldSize.y + padding;
      }
      else
      {
        v.x = UnityEngine.Random.Range(-fieldSize.x, fieldSize.x);
        v.y = -fieldSize.y - padding;
      }

      return v;
    }

    // =============================================================
  }
}
