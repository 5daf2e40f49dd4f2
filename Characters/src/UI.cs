/*
 * Drives the menu and game panels, the controls hint and the result-score count-up through one UI
 * instance. ShowScreen forwards the screen type to the HUD and switches on the start, game,
 * options or result panel; Pause reuses the start panel. Entering Result makes Update count the
 * shown score up toward DestScore, optionally after a delay set through Delayed. Start hides every
 * panel and picks the mobile or desktop start-screen variant.
 */
using UnityEngine;
using UnityEngine.UI;

public enum ScreenType {
	Game,
	Start,
	Result,
	Pause,
	Options
};

public class UI : MonoBehaviour {

	private const string ONE_HERO_TIP = @"Move - Mouse / WASD
Laser - C / O
Turret - V / P

Pause - Esc";

	private const string TWO_HEROES_TIP = @"1P: Move - WASD
Laser - C
Turret - V

2P: Move - Mouse
Laser - O
Turret - P

Pause - Esc";

	private static UI instance;

	[SerializeField] protected GameObject startUI;
	[SerializeField] protected GameObject gameUI;
	[SerializeField] protected GameObject optionsUI;
	[SerializeField] protected GameObject resultUI;
	[SerializeField] protected Text startScreenBestScore;
	[SerializeField] protected Text resultScore;
	[SerializeField] protected GameObject startMobile;
	[SerializeField] protected GameObject startDesctop;

	[SerializeField] private GameObject tipObj;
	[SerializeField] private Text tipText;

	/// <summary>
	/// The count-up's intended length in seconds; the DestScore setter turns it into a per-frame
	/// step.
	/// </summary>
	[SerializeField] private float scoreIncrementionTime = 1f;
	private float scoreStepPerFrame;
	private float leftScoreIncrementionDelay;

	public static UI Instance {
		get {
			return instance;
		}
	}

	/// <summary>
	/// True holds the count-up back by Balance's explodeDuration, the same span a PlanetExplosion
	/// lives for; false lets it start at once. Update starts using up the delay as soon as Result
	/// is shown, so set this beforehand.
	/// </summary>
	public bool Delayed {
		set {
			if (value) {
				leftScoreIncrementionDelay = Balance.Instance.explodeDuration;
			} else {
				leftScoreIncrementionDelay = 0;
			}
		}
	}

	private int destScore;
	public int DestScore {
		get {
			return destScore;
		}
		set {
			destScore = value;
			// The step is sized from the current frame time. 600 points over 1 s at 0.02 s per
			// frame is 50 frames, so 12 points per frame; a different later frame rate changes the
			// real duration. Setting the value also restarts the display from 0.
			scoreStepPerFrame = destScore / (scoreIncrementionTime / Time.deltaTime);
			currentScore = 0;
		}
	}
	private float currentScore;

	private Hud hud;
	private bool displayingResult;

	// Use this for initialization
	void Awake () {
		// The last UI to run Awake wins, and Instance stays null until one has.
		instance = this;
	}

	void Start () {
		hud = Hud.Instance;
		// All four panels start hidden until ShowScreen picks one.
		ElriNex.CommonTools.Deactivate (startUI);
		ElriNex.CommonTools.Deactivate (gameUI);
		ElriNex.CommonTools.Deactivate (optionsUI);
		ElriNex.CommonTools.Deactivate (resultUI);
		if (Game.Instance.MobileBuild) {
			ElriNex.CommonTools.Activate(startMobile);
			ElriNex.CommonTools.Deactivate(startDesctop);
		} else {
			ElriNex.CommonTools.Deactivate(startMobile);
			ElriNex.CommonTools.Activate(startDesctop);
		}
	}

	void Update () {
		if (displayingResult) {
			leftScoreIncrementionDelay -= Time.deltaTime;
			if (leftScoreIncrementionDelay <= 0) {
				// Steps only while the gap is larger than one step, shaking the camera each time.
				// The last partial step snaps straight to destScore, so with a target of 100 and a
				// step of 30 the display reads 30, 60, 90, then 100.
				if (destScore - (int)currentScore > scoreStepPerFrame) {
					currentScore += scoreStepPerFrame;
					Cam.Instance.Shake (1);
				} else {
					currentScore = destScore;
				}
			}
			// The text refreshes every frame on the result screen, even while the delay still
			// holds the value.
			resultScore.text = ((int)currentScore).ToString ();
		}
	}

	public void ShowScreen (ScreenType type, bool withoutHUDChanging = false, bool withoutUIChanging = false) {
		// ShowScreen can be called before this component's Start has run, so it runs Start itself
		// to fetch the HUD and reset the panels.
		if (hud == null) {
			Start ();
		}
		if (! withoutHUDChanging) {
			hud.ShowScreen (type);
		}
		// Switching to any screen stops the count-up and hides the tip; only Result turns the
		// counting back on.
		displayingResult = false;
		ElriNex.CommonTools.Deactivate (tipObj);
		switch (type) {
			case ScreenType.Game:
			ElriNex.CommonTools.Deactivate(startUI);
			ElriNex.CommonTools.Activate(gameUI);
			ElriNex.CommonTools.Deactivate(optionsUI);
			ElriNex.CommonTools.Deactivate(resultUI);
				break;
			case ScreenType.Start:
				// withoutUIChanging only matters here: it lets the HUD switch to Start while the
				// panels stay as they are.
				if (! withoutUIChanging) {
					ElriNex.CommonTools.Activate (startUI);
					ElriNex.CommonTools.Deactivate (gameUI);
					ElriNex.CommonTools.Deactivate (optionsUI);
					// The best score is re-read from Game every time the start screen is shown.
					startScreenBestScore.text = Game.Instance.BestScore.ToString ();
					ElriNex.CommonTools.Deactivate (resultUI);
				}
				break;
			case ScreenType.Result:
			// The current score is not reset here; the DestScore setter does that.
			displayingResult = true;
			ElriNex.CommonTools.Activate(resultUI);
			ElriNex.CommonTools.Deactivate(startUI);
			ElriNex.CommonTools.Deactivate(gameUI);
			ElriNex.CommonTools.Deactivate(optionsUI);
			break;
		case ScreenType.Pause:
			// Pause shows the start panel but does not refresh the best-score text.
			ElriNex.CommonTools.Activate(startUI);
			ElriNex.CommonTools.Deactivate(gameUI);
			ElriNex.CommonTools.Deactivate(optionsUI);
			ElriNex.CommonTools.Deactivate(resultUI);
			break;
		case ScreenType.Options:
			ElriNex.CommonTools.Deactivate(startUI);
				ElriNex.CommonTools.Deactivate(gameUI);
				ElriNex.CommonTools.Activate(optionsUI);
				ElriNex.CommonTools.Deactivate(resultUI);
				break;
		}
	}

	public void OnLinkButtonPressed(string link) {
		// Each key opens a fixed external page, and an unmatched key does nothing.
		switch (link) {
			case "developer":
				Application.OpenURL("https://twitter.com/developer_example");
				break;
			case "artist":
				Application.OpenURL("https://twitter.com/artist_example");
				break;
			case "composer":
				Application.OpenURL("https://soundcloud.com/composer_example");
				break;
			case "contributor":
				Application.OpenURL("https://twitter.com/contributor_example");
				break;
			case "pcversion":
				Application.OpenURL("http://gamejolt.com/");
				break;
			case "androidversion":
				Application.OpenURL("https://play.google.com/");
				break;
			case "music":
				Application.OpenURL("https://www.youtube.com/watch?v=example");
				break;
			case "itchio":
				Application.OpenURL ("https://developer.example/stahp-dat-ritual");
				break;
		}
	}

	public void ShowTip(int heroes) {
		ElriNex.CommonTools.Activate (tipObj);
		// Any count other than 1, including 0, gets the two-player controls text.
		if (heroes == 1) {
			tipText.text = ONE_HERO_TIP;
		} else {
			tipText.text = TWO_HEROES_TIP;
		}
	}

	public void HideTip () {
		ElriNex.CommonTools.Deactivate (tipObj);
	}
}
