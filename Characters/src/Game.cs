/*
 * Runs the round lifecycle as a state machine over GameState. Start shows the menu. Game updates
 * heroes, pizzas, guns, enemies, camera, HUD and effects in that order each frame. Pause holds
 * play, sometimes behind a start tip, and Result waits for the return to the menu. Subsystems are
 * singletons fetched in Start, so their Instance must already be set. RestartGame pops heroes from
 * the pool and sets controls for one or two players. Free returns pooled objects and clears every
 * subsystem at each round start, on a loss and when leaving to the menu. The best score persists
 * through PlayerPrefs.
 */
using UnityEngine;
using ElriNex;

using Characters;
using Characters.Hero;
using Characters.Enemies;
using Guns;
using System.Collections.Generic;

using UnityEngine.UI;

/// <summary>
/// Central game state machine and round lifecycle. Exposes itself through the static Instance.
/// </summary>
public class Game : MonoBehaviour
{	
	[SerializeField]
	protected Text gameScoreText;

	private static Game instance = null;

	// Member Fields
	private AllGuns guns;
	private Hud hud;
	private UI ui;
	private VFX vfx;
	private Pool pool;
	private GameState state;
	private Cam cam;

	private int bestScore;
	private int score;
	private int displayingScore;
	private int heroesCount;

	private List<Hero> heroes;
	private List<Pizza> pizzas;
	private Enemies enemies;

	[SerializeField]
	private GameObject prefabsContainer;

	[SerializeField]
	private Transform[] pentagramEnemyPositions;

	[SerializeField]
	protected GameObject mobileButtons;

	[SerializeField]
	protected GameObject desctopButtons;

	[SerializeField]
	private bool mobileBuild;

	private bool displayingOptions;

	private bool showingTip;
	public float tipDelay = 0.0f;

	// Static members
	private static Shader shaderGUItext;
	private static Shader shaderSpritesDefault;

	// Properties
	[SerializeField]
	public bool DisplayingOptions { get { return displayingOptions; } }

	/// <summary>
	/// Looked up on first access and cached for later calls.
	/// </summary>
	public static Shader ShaderGUIText
	{
		get
		{
			if (shaderGUItext == null)
			{
				shaderGUItext = Shader.Find("GUI/Text Shader");
			}
			return shaderGUItext;
		}
	}

	public static Shader ShaderSpritesDefault
	{
		get
		{
			if (shaderSpritesDefault == null)
			{
				shaderSpritesDefault = Shader.Find("Sprites/Default");
			}
			return shaderSpritesDefault;
		}
	}

	public static Game Instance
	{
		get { return instance; }
	}

	/// <summary>
	/// Multiplying a radian angle by this gives a z-axis rotation in degrees; for example, π/2
	/// becomes (0, 0, 90).
	/// </summary>
	public static Vector3 Axis
	{
		get { return Vector3.forward * Mathf.Rad2Deg; }
	}

	public int HeroesCount
	{
		get { return heroesCount; }
	}

	public bool MobileBuild
	{
		get { return mobileBuild; }
	}

	public bool Playing
	{
		get { return state == GameState.Game; }
	}

	public GameState State
	{
		get { return state; }
	}

	public int BestScore
	{
		get { return bestScore; }
	}

	
	// MonoBehaviour
	private void Start()
	{
		Application.targetFrameRate = 60;

		instance = this;

		enemies = Enemies.Instance;
		guns = AllGuns.Instance;
		cam = Cam.Instance;
		hud = Hud.Instance;
		ui = UI.Instance;
		vfx = VFX.Instance;
		pool = Pool.Instance;

		enemies.DisplayPentagramAnimation();
		pool.Init();
		CommonTools.Deactivate(prefabsContainer);

		// The start menu, saved best score and button set are set up after a 0.5 s delay rather
		// than at once.
		StartCoroutine(DelayedStart(0.5f));
	}

	IEnumerator<WaitForSeconds> DelayedStart(float delay)
	{
		yield return new WaitForSeconds(delay);

		if (PlayerPrefs.HasKey("best score"))
		{
			bestScore = PlayerPrefs.GetInt("best score");
		}
		else
		{
			bestScore = 0;
		}

		state = GameState.Start;
		ui.ShowScreen(ScreenType.Start, false, true);

		if (PlayerPrefs.HasKey("best score"))
		{
			bestScore = PlayerPrefs.GetInt("best score");
		}
		else
		{
			bestScore = 0;
		}

		gameScoreText.text = string.Empty;

		if (mobileBuild)
		{
			CommonTools.Activate(mobileButtons);
			CommonTools.Deactivate(desctopButtons);
		}
		else
		{
			CommonTools.Deactivate(mobileButtons);
			CommonTools.Activate(desctopButtons);
		}
	}
	
	void Update()
	{
		switch(state)
		{
			case GameState.Start:
				UpdateStart();
				break;
				
			case GameState.Game:
				UpdateGame();
				break;
				
			case GameState.Pause:
				// During the start tip the camera, HUD and effects keep animating. A key press
				// only dismisses the tip once tipDelay has run down to zero, so presses in the
				// first second are ignored.
				if (showingTip)
				{
					cam.UpdateCam();
					hud.UpdateHud();
					vfx.UpdateVFX();

					tipDelay -= Time.deltaTime;
					if (tipDelay <= 0.0f && Input.anyKeyDown)
					{
						showingTip = false;
						ui.HideTip();
						state = GameState.Game;
					}
				}
				else
				if (Input.GetKeyDown(KeyCode.Escape))
				{
					state = GameState.Game;
				}

                break;
				
			case GameState.Result:
				cam.UpdateCam();
				
				if (mobileBuild)
				{
				}
				else
				{
					break;
				}

				break;
		}
	}

	private void UpdateStart()
	{
		// The player count is cleared while on the menu; OnStartButtonPressed sets it before
		// RestartGame.
		heroesCount = 0;
		cam.UpdateCam();
		hud.UpdateHud();

		// Holding Q on the start screen wipes the saved best score.
		if (Input.GetKey(KeyCode.Q))
		{
			ResetScore();
		}
	}

	void UpdateGame()
	{
		// The shown score climbs by one per frame toward the real score. A gain of 50 takes 50
		// frames, under a second at the 60 fps target.
		if (displayingScore < score)
		{
			displayingScore++;
		}

		gameScoreText.text = displayingScore.ToString();

		// Returning here skips this frame's world update, so pausing takes effect at once.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			state = GameState.Pause;
			MobileJoystick.Instance.Finish();
			return;
		}
		
		foreach (Hero hero in heroes)
		{
			hero.UpdateHero();
		}

		UpdatePizzas();
		
		guns.UpdateGuns();
		enemies.UpdateEnemies();
		cam.UpdateCam(guns.HasLasers);
		hud.UpdateHud();
		vfx.UpdateVFX();

		// The state check skips the loss if something earlier this frame, such as a call to Lose,
		// has already moved out of Game.
		if (state == GameState.Game && CheckLose())
		{
			Lose(false);
		}
	}

	private bool CheckLose()
	{
		// Returns true only when every hero is killed; an empty list also counts as a loss. Each
		// killed hero is deactivated. Because the super laser needs two living heroes, super
		// pizzas are downgraded and the laser is removed.
		bool lose = true;

		for (int i = 0; i < heroes.Count; i++)
		{
			if (heroes[i].Killed == true)
			{
				CommonTools.Deactivate(heroes[i]);

				foreach (Pizza pizza in pizzas)
				{
					pizza.Super = false;
				}

				guns.RemoveSuperLaser();
			}

			if (heroes[i].Killed == false)
			{
				lose = false;
			}
		}

		return lose;
	}

	private void UpdatePizzas()
	{
		// Removes items in place. After RemoveAt, i and n step back so the item that slid into
		// slot i is checked next. With three pizzas and the middle one eaten, the third is
		// examined at index 1.
		for (int i = 0, n = pizzas.Count; i < n; i++)
		{
			if (pizzas[i].Eaten)
			{
				pool.Push(Pool.PIZZA, pizzas[i].gameObject);
				pizzas.RemoveAt(i);
				n--;
				i--;
			}
		}
	}

	// Public

	public void RestartGame()
	{
		// Free returns the previous round's heroes and pizzas to the pool before new lists replace
		// the old ones.
		Free();
		
		score = 0;
		displayingScore = 0;

		heroes = new List<Hero>();
		pizzas = new List<Pizza>();

		GameObject heroObj = pool.Pop(Pool.HERO);
		CommonTools.Activate(heroObj);
		heroObj.name = "Hero_1";
		heroes.Add(heroObj.GetComponent<Hero>());
	
		// heroesCount from the start button decides the layout. One hero gets Mobile or Single
		// controls; two heroes are split into left and right hot-seat players.
		if (heroesCount == 1)
		{
			hud.StartHud(heroes[0], null);

			if (mobileBuild)
			{
				heroes[0].ControllerType = HeroControllerType.Mobile;
			}
			else
			{
				heroes[0].ControllerType = HeroControllerType.Single;
			}
		}
		else if(heroesCount == 2)
		{
			GameObject secondHero = pool.Pop(Pool.HERO);
			CommonTools.Activate(secondHero);
			secondHero.name = "Hero_2";
			heroes.Add(secondHero.GetComponent<Hero>());
			hud.StartHud(heroes[0], heroes[1]);

			heroes[0].ControllerType = HeroControllerType.LeftHotSeat;
			heroes[1].ControllerType = HeroControllerType.RightHotSeat;
		}
		
		// RestartHero runs after ControllerType is set and pulls fresh Balance values for each
		// hero.
		foreach (Hero hero in heroes)
		{
			hero.RestartHero();
		}

		enemies.StartEnemies(pentagramEnemyPositions);
	}
	
	/// <summary>
	/// With two heroes, a killed hero is never chosen. Otherwise the closer hero in the x/y plane
	/// wins, and a tie goes to the first hero. With one hero it returns the first.
	/// </summary>
	public Transform GetNearestFor(Vector3 position)
	{
		if (heroesCount == 2)
		{
			if (heroes[0].Killed)
			{
				return heroes[1].transform;
			}
			else if (heroes[1].Killed)
			{
				return heroes[0].transform;
			}

			if (Vector2.Distance(heroes[0].transform.position, position) > Vector2.Distance(heroes[1].transform.position, position))
			{
				return heroes[1].transform;
			}
		}
		return heroes[0].transform;
	}

	/// <summary>
	/// Handles lists that are null before the first round or already empty. Heroes and pizzas go
	/// back to the pool, the other subsystems clear themselves, and the camera is restored.
	/// </summary>
	public void Free()
	{
		if (heroes != null && heroes.Count > 0)
		{
			foreach (Hero hero in heroes)
			{
				pool.Push(Pool.HERO, hero.gameObject);
			}
			
			heroes.Clear();
		}

		if (pizzas != null && pizzas.Count > 0)
		{
			foreach (Pizza pizza in pizzas)
			{
				pool.Push(Pool.PIZZA, pizza.gameObject);
			}

			pizzas.Clear();
		}

		enemies.Free();
		guns.Free();
		vfx.Free();
		hud.Free();
		cam.Restore();
	}

	public void SpawnPizza(Vector3 pos, bool super = false)
	{
		Pizza pizza = pool.Pop(Pool.PIZZA).GetComponent<Pizza>();
		CommonTools.Activate(pizza);

		pizza.Eaten = false;
		pizza.Super = false;

		pizza.transform.position = pos;

		// A pizza is made super only while both heroes live, matching the two-hero super laser.
		if (super)
		{
			if (heroes[0].Killed == false && heroes[1].Killed == false)
			{
				pizza.Super = super;
			}
		}

		pizzas.Add(pizza);
	}

	public void SpawnSuperLaser()
	{
		// The super laser joins two heroes, so single-player rounds get none.
		if (heroes.Count < 2)
		{
			return;
		}

		guns.AddSuperLaser(heroes[0].transform, heroes[1].transform);
	}

	public void Lose(bool withPlanetExplode)
	{
		// Analytics reports only the first hero's turret counts. heroDied is true when the loss
		// did not come from a planet explosion.
		GameAnalytics.Instance.Finished(score, heroes[0].SpawnedLasers, heroes[0].SpawnedTurrets, !withPlanetExplode);

		SaveResult();

		gameScoreText.text = string.Empty;

		Free();
		state = GameState.Result;
		
		// Only a planet explosion sets ui.Delayed and plays the explosion effect.
		if (withPlanetExplode)
		{
			ui.Delayed = true;
			vfx.ShowPlanetExplosion();
		}
		else
		{
			ui.Delayed = false;
		}

		ui.DestScore = score;
		ui.ShowScreen(ScreenType.Result, false);
		cam.Shake(1.0f);
		cam.Explode();
		MobileJoystick.Instance.Finish();
	}

	public void OnStartButtonPressed(int heroesCount)
	{
		switch(state)
		{
            case GameState.Start:
				this.heroesCount = heroesCount;
				
                RestartGame();
                ui.ShowScreen(ScreenType.Game, false);

				// Mobile builds start play at once. Desktop builds pause behind a control tip that
				// no key can dismiss for one second.
				if (mobileBuild)
				{
					state = GameState.Game;
					showingTip = false;
				}
				else
				{
					ui.ShowTip(heroesCount);
					tipDelay = 1.0f;
					state = GameState.Pause;
					showingTip = true;
				}

				break;
				
			// From the result screen the same button only returns to the menu; a new round needs
			// another press.
			case GameState.Result:
				ui.ShowScreen(ScreenType.Start, false);
				state = GameState.Start;
				break;
		}
	}
	
	public void OnPausePressed()
	{
        Sounds.Instance.Play(SfxSound.Explosion);

		switch(state)
		{
			case GameState.Game:
				state = GameState.Pause;
				cam.StopExploding();
                foreach (Hero hero in heroes)
                {
                    hero.ShowNormalSprite();
                }
				break;
				
			case GameState.Pause:
				// Pressed over the start-of-round tip, it dismisses the tip too.
				showingTip = false;
				ui.HideTip();
				state = GameState.Game;
				break;
		}
	}

	/// <summary>
	/// The on-screen buttons act on the first hero only.
	/// </summary>
	public void OnLaserPressed()
	{
		heroes[0].SpawnLaserTurret();
	}

	public void OnTurretPressed()
	{
		heroes[0].SpawnShootingTurret();
	}

	private void SaveResult()
	{
		if (score > bestScore)
		{
			bestScore = score;
		}

		// The best score is written on every loss, even when it is unchanged.
		PlayerPrefs.SetInt("best score", bestScore);
		PlayerPrefs.Save();
	}

	private void ResetScore()
	{
		bestScore = 0;

		PlayerPrefs.SetInt("best score", bestScore);
		PlayerPrefs.Save();
	}
	
	public void ShowStartMenu()
	{
		Free();
		ui.ShowScreen(ScreenType.Start, false);
		state = GameState.Start;
	}

	public void OnOptionsPressed()
	{
		if (displayingOptions)
		{
			ui.ShowScreen(ScreenType.Start, false, false);
			displayingOptions = false;
		}
		else
		{
			ui.ShowScreen(ScreenType.Options, false, false);
			displayingOptions = true;
		}

		cam.Shake(1.0f);

        Sounds.Instance.Play(SfxSound.Explosion);
	}
	
	public void IncScore(int value)
	{
		score += value;
	}

	/// <summary>
	/// Fractional points are truncated: 2.9 adds 2.
	/// </summary>
	public void IncScore(float value)
	{
		score += (int)value;
	}
}
