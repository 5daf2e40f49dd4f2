/*
 * Singleton screen overlay that places the hero and enemy HUDs at the screen edges, drives the
 * enemy progress bar, and switches between the start, result, options and play screens. Awake sets
 * the instance and hides the logo, and Start caches Game. StartHud must run before UpdateHud
 * because it fetches Enemies and the bar's scale. On the start screen one tween drops the logo
 * from the top edge while another dims the background, and leaving the start screen reverses the
 * dim.
 */
using ElriNex;
using ElriNex.Tweens;
using UnityEngine;

public class Hud : MonoBehaviour
{
	/// <summary>
	/// X scale of the progress bar at full progress; e.g. progress 0.25 gives 6.
	/// </summary>
	private const float PROGRESS_BAR_LENGTH = 24.0f;

	private static Hud instance;

	private float logoPosOnScreen;
	private float logoPosOutOfScreen;
	private float heroMaxHealth;

	[SerializeField]
	private float logoAppearanceTime = 0.5f;
	[SerializeField]
	private float backFade = 0.7f;

	[SerializeField]
	private Transform logo;
	[SerializeField]
	private Transform progressBar;

	private Vector3 progressBarScale;

	private Characters.Enemies.Enemies enemies;

	[SerializeField]
	protected SpriteRenderer backRenderer;

	[SerializeField]
	protected HeroHud heroHud1;
	[SerializeField]
	protected HeroHud heroHud2;

	[SerializeField]
	protected GameObject enemyHud;

	[SerializeField]
	protected GameObject resultBack;

	[SerializeField]
	protected SpriteRenderer screenRenderer;

	[SerializeField]
	protected Sprite result;

	private Tween logoTween;
	private Tween fadeTween;
	private Vector3 screenSize;
	private Vector3 heroHudMargin;
	private Vector3 enemiesHudMargin;

	private Game game;

	private ScreenType currentType;

	public static Hud Instance
	{
		get
		{
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
		heroHudMargin = new Vector3 (0.5f, 3.0f);
		enemiesHudMargin = new Vector3 (0.0f, 2.0f, 0.0f);
		logoTween = new Tween (true);
		fadeTween = new Tween (true);
		// The logo's scene Y position is captured before hiding, as the target of the drop tween.
		logoPosOnScreen = logo.position.y;
		logo.gameObject.Deactivate();
		screenRenderer.sprite = null;
	}

	// Use this for initialization
	void Start ()
	{
		game = Game.Instance;
	}

	public void StartHud(Characters.Hero.Hero hero1, Characters.Hero.Hero hero2)
	{
		// The top-right screen corner in world space; positions below mirror it as plus or minus x
		// and y.
		screenSize = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width, Screen.height));
		screenSize.z = 0.0f;
		enemyHud.transform.position = new Vector3 (0.0f, screenSize.y - enemiesHudMargin.y);
		if (game.MobileBuild)
		{
			heroHud1.transform.position = new Vector3 (screenSize.x - heroHudMargin.x, -screenSize.y + heroHudMargin.y);
			// On mobile the first hero's HUD goes to the bottom-right and is flipped 180 degrees
			// around Y.
			heroHud1.transform.eulerAngles = Vector3.up * 180.0f;
		}
		else
		{
			heroHud1.transform.position = new Vector3 (-screenSize.x + heroHudMargin.x, -screenSize.y + heroHudMargin.y);
		}
		heroHud1.Activate ();
		heroHud1.StartHud (hero1);
		if (hero2 == null)
		{
			heroHud2.Deactivate ();
		}
		else
		{
			heroHud2.Activate ();
			heroHud2.StartHud (hero2);
			heroHud2.transform.position = new Vector3 (screenSize.x - heroHudMargin.x, -screenSize.y + heroHudMargin.y);
		}
		progressBarScale = progressBar.localScale;
		enemies = Characters.Enemies.Enemies.Instance;
		resultBack.transform.localScale = 2.3f * screenSize;
	}

	public void UpdateHud()
	{
		if (game.Playing)
		{
			heroHud1.UpdateHud ();
			// Both hero HUDs are updated even when the second has no hero, in which case HeroHud
			// returns early.
			heroHud2.UpdateHud ();
			progressBarScale.x = PROGRESS_BAR_LENGTH * enemies.CastedProgress;
			progressBar.localScale = progressBarScale;
		}
		if (logoTween.playing)
		{
			logoTween.Update ();
			// The logo moves only on Y; X and Z are set to zero.
			logo.position = Vector3.up * logoTween.currentValue;
		}
		if (fadeTween.playing)
		{
			fadeTween.Update ();
			// One fade value drives all three color channels, darkening the background toward
			// backFade.
			backRenderer.color = new Color (fadeTween.currentValue, fadeTween.currentValue, fadeTween.currentValue);
		}
	}

	public void Free()
	{
		heroHud1.Free ();
		heroHud2.Free ();
	}

	public void ShowScreen(ScreenType type)
	{
		// Every screen change first clears the screen sprite and the result background.
		screenRenderer.sprite = null;
		resultBack.Deactivate ();
		switch (type)
		{
		case ScreenType.Start:
			heroHud1.Deactivate ();
			heroHud2.Deactivate ();
			enemyHud.Deactivate ();
			// When returning from options the logo is simply shown again, without replaying the
			// drop.
			if (game.DisplayingOptions)
			{
				logo.gameObject.Activate ();
			}
			else
			{
				screenSize = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width, Screen.height));
				screenSize.z = 0.0f;
				logoPosOutOfScreen = screenSize.y;
				logo.position = Vector3.up * logoPosOutOfScreen;
				logo.gameObject.Activate ();
				logoTween.Start (logoPosOutOfScreen, logoPosOnScreen, logoAppearanceTime, EaseType.ElasticOut, 
					0.0f, OnLogoAppeared);
				fadeTween.Start (1.0f, backFade, logoAppearanceTime, EaseType.ExpoOut, 0.5f);
				backRenderer.gameObject.Activate ();
				Cam.Instance.Explode ();
			}
			break;
		case ScreenType.Result:
			screenRenderer.sprite = result;
			resultBack.Activate ();
			heroHud1.Deactivate ();
			heroHud2.Deactivate ();
			enemyHud.Deactivate ();
			break;
		case ScreenType.Options:
			logo.gameObject.Deactivate ();
			break;
		default:
			// Any other screen type reverses the dim only when coming from the start screen, then
			// shows the HUDs for the current hero count.
			if (currentType == ScreenType.Start)
			{
				fadeTween.Start (backFade, 1.0f, logoAppearanceTime, EaseType.ExpoOut, 0.0f, OnUnfade);
				Cam.Instance.Explode ();
				Cam.Instance.Shake (1.0f);
				logo.gameObject.Deactivate ();
			}
			heroHud1.Activate ();
			if (game.HeroesCount == 1)
			{
				heroHud2.Deactivate ();
			}
			else
			{
				heroHud2.Activate ();
			}
			enemyHud.Activate ();
			break;
		}
		// Remembered so the next call knows whether it is leaving the start screen.
		currentType = type;
	}

	private void OnLogoAppeared()
	{
		// The start UI is shown and the sound played only if the game is still in the Start state
		// when the logo lands.
		if (game.State == GameState.Start)
		{
			Cam.Instance.Shake (1.0f);
			UI.Instance.ShowScreen(ScreenType.Start, true, false);
			Sounds.Instance.Play (SfxSound.PlanetExplosion);
		}
		else
		{
			Debug.Log ("FUCK YOU");
		}
	}

	private void OnUnfade()
	{
		
	}
}
