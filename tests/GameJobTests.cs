/*
 * Plays the game through its own scene, one player-facing behaviour a test, from the title screen
 * to the result screen. Each test starts from Title, Round or Scene.Build, steps time with Frames
 * and feeds keys, mouse and touches through Input. It then checks game state, active UI objects,
 * hero and enemy numbers and the stored best score. Many checks reach private members through
 * Scene.Get and Scene.Set by a string name, so renaming such a member breaks these tests without
 * any compile error.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Characters;
using Characters.Enemies;
using Characters.Hero;
using Guns;
using Xunit;

/// <summary>One test a game job, through the Play host's scene.</summary>
public class GameJobTests : TestBase
{
	[Fact]
	public void G1_TitleDropsTheLogoThenShowsTheStartPanelWithTheSavedBestScore()
	{
		PlayerPrefs.SetInt("best score", 42);
		PlayerPrefs.Save();
		// Assigning FilePath to itself drops the in-memory values, so the next read comes from the
		// file that Save just wrote and not from the cache.
		PlayerPrefs.FilePath = PlayerPrefs.FilePath;
		scene = Scene.Build(false);
		// After 31 frames the logo must still be showing and the start panel hidden; 40 more, 71
		// in all, must reach the Start state with the logo resting at y 4.
		Frames(31);
		Transform logo = Scene.Get<Transform>(Hud.Instance, "logo");
		Assert.True(logo.gameObject.activeSelf);
		Assert.False(scene.startUI.activeSelf);
		Frames(40);
		Assert.Equal(GameState.Start, scene.game.State);
		Assert.True(scene.startUI.activeSelf);
		Assert.Equal("42", scene.bestScoreText.text);
		Assert.Equal(4f, logo.position.y, 3);
	}

	[Fact]
	public void G2_HoldingQOnTheTitleResetsTheBestScore()
	{
		PlayerPrefs.SetInt("best score", 42);
		Title();
		Input.SetKey(KeyCode.Q, true);
		Frames(1);
		Assert.Equal(0, scene.game.BestScore);
		// Reloading makes GetInt read what is on disk rather than the cache; a key that is missing
		// there also reads as 0.
		PlayerPrefs.FilePath = PlayerPrefs.FilePath;
		Assert.Equal(0, PlayerPrefs.GetInt("best score"));
	}

	[Fact]
	public void G3_OneHeroRoundStartsAfterTheTipIsDismissed()
	{
		Title();
		scene.game.OnStartButtonPressed(1);
		Assert.Single(Heroes);
		Assert.Equal("Hero_1", Heroes[0].name);
		Assert.StartsWith("Move - Mouse / WASD", scene.tipText.text);
		Assert.True(scene.tipObj.activeSelf);
		Input.Press(KeyCode.Space);
		// The first Space press still leaves the game in Pause 30 frames later; only a second
		// press, 61 frames after that, starts play and hides the tip.
		Frames(30);
		Assert.Equal(GameState.Pause, scene.game.State);
		Frames(31);
		Input.Press(KeyCode.Space);
		Frames(2);
		Assert.Equal(GameState.Game, scene.game.State);
		Assert.False(scene.tipObj.activeSelf);
		Assert.True(scene.heroHud1.gameObject.activeSelf);
		Assert.False(Scene.Get<HeroHud>(Hud.Instance, "heroHud2").gameObject.activeSelf);
	}

	[Fact]
	public void G4_TwoHeroHotSeatRound()
	{
		Round(2);
		Assert.Equal(2, Heroes.Count);
		Assert.Equal(HeroControllerType.LeftHotSeat, Heroes[0].ControllerType);
		Assert.Equal(HeroControllerType.RightHotSeat, Heroes[1].ControllerType);
		Assert.Equal("second hero", Heroes[1].GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal("first hero", Heroes[0].GetComponent<SpriteRenderer>().sprite.name);
		Assert.True(Scene.Get<HeroHud>(Hud.Instance, "heroHud2").gameObject.activeSelf);
		// Each hero needs its own SpriteRenderer; one shared between them would let a sprite set
		// for one hero repaint the other.
		Assert.NotSame(Heroes[0].GetComponent<SpriteRenderer>(), Heroes[1].GetComponent<SpriteRenderer>());
	}

	[Fact]
	public void G5_HeldKeysMoveTheHero()
	{
		Round();
		Quiet();
		Frames(60);
		Vector3 start = Heroes[0].Pos;
		Input.SetKey(KeyCode.D, true);
		// D and the up arrow are mixed, so both key sets have to steer the one hero; in 30 frames
		// each axis must gain between 2.5 and 3 units.
		Input.SetKey(KeyCode.UpArrow, true);
		Frames(30);
		Vector3 moved = Heroes[0].Pos - start;
		Assert.InRange(moved.x, 2.5f, 3f);
		Assert.InRange(moved.y, 2.5f, 3f);
	}

	[Fact]
	public void G6_EnemiesWalkInFromOffScreenAndChaseTheHero()
	{
		Round();
		scene.balance.spawnDelay = 0.5f;
		// With both thresholds raised to 2, only the first enemy type is expected, which is what
		// the IsType check below requires.
		scene.balance.secondProbability = 2f;
		scene.balance.thirdProbability = 2f;
		Frames(61);
		EnemyBase enemy = Enemies.First();
		Assert.IsType<FirstEnemy>(enemy);
		Vector3 at = enemy.transform.position;
		// The bounds 25 and 14 stand for the view's edges in this check: the enemy must first
		// appear beyond one of them.
		Assert.True(Mathf.Abs(at.x) > 25f || Mathf.Abs(at.y) > 14f);
		float before = Vector3.Distance(at, Heroes[0].Pos);
		Frames(30);
		Assert.True(Vector3.Distance(enemy.transform.position, Heroes[0].Pos) < before - 1f);
	}

	[Fact]
	public void G7_FiveCastersFillTheRitualAndThePlanetExplodes()
	{
		Round(setup: () =>
		{
			// noSpawn, a spawn delay of 0.05 and a caster speed of 100 let the five ritual casters
			// arrive and start casting within the 40 frames below.
			Scene.Set(scene.enemies, "noSpawn", true);
			Scene.Set(scene.enemies, "pentagramSpawnDelay", 0.05f);
			scene.balance.pentragramEnemySpeed = 100f;
			scene.balance.fullPentagramTime = 1f;
		});
		Frames(40);
		Assert.Equal(5, scene.enemies.CastingCount);
		Assert.True(Casters.All(c => c.Casting));
		// Five casters against a fullPentagramTime of 1 fill the ritual within the next 60 frames,
		// so the round must be in Result by then with a planet explosion in the scene.
		Frames(60);
		Assert.Equal(GameState.Result, scene.game.State);
		Assert.NotEmpty(Object.FindObjectsOfType<PlanetExplosion>());
	}

	[Fact]
	public void G8_LaserTurretBurnsEnemiesAlongItsBeam()
	{
		Round();
		Quiet();
		Hero hero = Heroes[0];
		Input.Press(KeyCode.C);
		Frames(1);
		// The C turret costs 30 of the hero's starting 100 mana, leaving 70.
		Assert.Equal(70f, hero.Mana, 0);
		Assert.Single(Object.FindObjectsOfType<LaserTurret>());
		Vector3 turret = hero.Pos;
		Input.SetKey(KeyCode.D, true);
		Frames(60);
		Input.SetKey(KeyCode.D, false);
		// The enemy is set at the midpoint between the turret and the hero, where the beam is
		// expected to pass. Its speed is zeroed both in balance and on its movement, so it stays
		// there while the 10 frames of burning take more than 4 health.
		EnemyBase enemy = Spawn(1, (turret + hero.Pos) / 2f + Vector3.up * 3f);
		scene.balance.firstEnemySpeed = 0f;
		enemy.GetComponent<BaseMovement>().Speed = 0f;
		enemy.transform.position = (turret + hero.Pos) / 2f;
		float health = enemy.Health;
		Frames(10);
		Assert.True(enemy.Health < health - 4f);
		// Within 250 frames of being placed, the turret and its laser must both be gone.
		Frames(240);
		Assert.Empty(Object.FindObjectsOfType<LaserTurret>());
		Assert.Empty(Object.FindObjectsOfType<Laser>());
	}

	[Fact]
	public void G9_ShootingTurretFiresItsBulletsAtTheNearestEnemyThenExplodes()
	{
		Round();
		Quiet();
		scene.balance.heroBulletDamage = 1f;
		EnemyBase enemy = Spawn(1, Heroes[0].Pos + new Vector3(6f, 3f));
		enemy.GetComponent<BaseMovement>().Speed = 0f;
		Input.Press(KeyCode.V);
		Frames(1);
		// The V turret costs 20, so 100 drops to 80, and a bullet must already exist in the same
		// frame.
		Assert.Equal(80f, Heroes[0].Mana, 0);
		Assert.Single(Object.FindObjectsOfType<ShootingTurret>());
		Transform bullet = Object.FindObjectsOfType<Bullet>().Single().transform;
		Vector3 from = bullet.position;
		Frames(6);
		// Six frames must carry the bullet heroBulletSpeed × 0.1 units, which makes each frame
		// 1/60 of a second.
		Assert.Equal(scene.balance.heroBulletSpeed * 0.1f, Vector3.Distance(from, bullet.position), 3);
		// By 120 frames, two seconds, hits worth 1 each must have left the enemy at 5 health, and
		// the turret and all its bullets must be gone.
		Frames(114);
		Assert.Equal(5f, enemy.Health);
		Assert.Empty(Object.FindObjectsOfType<ShootingTurret>());
		Assert.Empty(Object.FindObjectsOfType<Bullet>());
		Assert.Equal(1, Heroes[0].SpawnedTurrets);
	}

	[Fact]
	public void G10_AKillScoresLeavesAnExplosionAndAPizzaThatHeals()
	{
		Round();
		Quiet();
		Hero hero = Heroes[0];
		EnemyBase enemy = Spawn(3, hero.Pos + new Vector3(5f, 0f));
		Vector3 at = enemy.transform.position;
		enemy.DealDamage(1000f);
		Frames(1);
		Assert.Empty(Enemies);
		Assert.Single(Object.FindObjectsOfType<Explosion>());
		Pizza pizza = Object.FindObjectsOfType<Pizza>().Single();
		Assert.InRange(Vector3.Distance(at, pizza.transform.position), 0f, 0.1f);
		Frames(20);
		// The third enemy type is worth 15 points; the first is worth 10 in G12.
		Assert.Equal("15", scene.gameScoreText.text);
		hero.DealDamage(30f);
		Input.Press(KeyCode.C);
		Frames(1);
		pizza.transform.position = hero.Pos;
		Frames(2);
		Assert.Empty(Object.FindObjectsOfType<Pizza>());
		// Health 100 − 30 + the pizza's 10 gives 80. Mana 100 − 30 for the turret + 20 from the
		// pizza gives 90, plus a little regained over three frames, which is why the check uses
		// the range 90 to 91.
		Assert.Equal(80f, hero.Health, 0);
		Assert.InRange(hero.Mana, 90f, 91f);
	}

	[Fact]
	public void G11_HudBarsFollowHealthManaAndTheRitual()
	{
		Round();
		Quiet();
		Hero hero = Heroes[0];
		hero.DealDamage(50f);
		Input.Press(KeyCode.C);
		Frames(1);
		Transform health = Scene.Get<Transform>(scene.heroHud1, "healthBarTransform");
		Transform mana = Scene.Get<Transform>(scene.heroHud1, "manaBarTransform");
		// Damage of 50 leaves half the health, and 3.75 is half of a 7.5-wide full bar; the mana
		// bar scales the same way against a full width of 5.6.
		Assert.Equal(3.75f, health.localScale.x, 3);
		Assert.Equal(5.6f * hero.Mana / 100f, mana.localScale.x, 3);
		Frames(60);
		// From 70 after the turret, 61 frames at about five points a second bring mana to about
		// 75.08.
		Assert.InRange(hero.Mana, 74.9f, 75.1f);
		Scene.Set(scene.enemies, "casted", 50f);
		Frames(1);
		// With casted set to 50, the ritual bar's x scale must be 12.
		Assert.Equal(12f, Scene.Get<Transform>(Hud.Instance, "progressBar").localScale.x, 2);
	}

	[Fact]
	public void G12_WhenEveryHeroIsDeadTheRoundEndsAndTheScoreCountsUp()
	{
		Round();
		Quiet();
		Spawn(1, Heroes[0].Pos + new Vector3(5f, 0f)).DealDamage(1000f);
		Frames(20);
		Heroes[0].DealDamage(1000f);
		// Output gathers what is written to the console during the frame in which the death is
		// handled. The analytics line must report the 10 points from the one kill and no turrets.
		string output = Output(() => Frames(1));
		Assert.Contains("Analytics result score=10 spawnedLasers=0 spawnedTurrets=0 heroDied=True", output);
		Assert.Equal(GameState.Result, scene.game.State);
		Assert.True(scene.resultUI.activeSelf);
		Assert.True(Scene.Get<bool>(Cam.Instance, "shaking"));
		Frames(2);
		// Two frames in, the shown score must still be counting up from 0; by 72 frames it must
		// have reached 10.
		Assert.InRange(int.Parse(scene.resultScoreText.text), 0, 9);
		Frames(70);
		Assert.Equal("10", scene.resultScoreText.text);
		Assert.Equal(10, scene.game.BestScore);
		// Reloading proves that the new best score of 10 reached the file.
		PlayerPrefs.FilePath = PlayerPrefs.FilePath;
		Assert.Equal(10, PlayerPrefs.GetInt("best score"));
	}

	[Fact]
	public void G13_EscapeAndThePauseButtonPauseAndResume()
	{
		Round();
		Quiet();
		Input.Press(KeyCode.Escape);
		Frames(2);
		// Escape takes effect over a couple of frames, whereas OnPausePressed changes the state at
		// once, as the checks with no frames between them show.
		Assert.Equal(GameState.Pause, scene.game.State);
		Vector3 pos = Heroes[0].Pos;
		Input.SetKey(KeyCode.D, true);
		Frames(10);
		// While the game is paused, holding D for 10 frames must not move the hero at all.
		Assert.Equal(pos.x, Heroes[0].Pos.x);
		Input.SetKey(KeyCode.D, false);
		Input.Press(KeyCode.Escape);
		Frames(2);
		Assert.Equal(GameState.Game, scene.game.State);
		scene.game.OnPausePressed();
		Assert.Equal(GameState.Pause, scene.game.State);
		scene.game.OnPausePressed();
		Assert.Equal(GameState.Game, scene.game.State);
	}

	[Fact]
	public void G14_OptionsButtonTogglesTheOptionsScreen()
	{
		Title();
		scene.game.OnOptionsPressed();
		Assert.True(scene.optionsUI.activeSelf);
		Assert.False(scene.startUI.activeSelf);
		// A second press must bring the start panel back and hide the options panel, so the button
		// toggles between the two.
		scene.game.OnOptionsPressed();
		Assert.True(scene.startUI.activeSelf);
		Assert.False(scene.optionsUI.activeSelf);
	}

	[Fact]
	public void G15_MuteSilencesBothSourcesAndRestoresThem()
	{
		Title();
		AudioSource music = Scene.Get<AudioSource>(scene.sounds, "soundtrackSource");
		AudioSource sfx = Scene.Get<AudioSource>(scene.sounds, "sfxSource");
		scene.sounds.OnMutePressed();
		Assert.Equal(0f, music.volume);
		Assert.Equal(0f, sfx.volume);
		scene.sounds.OnMutePressed();
		// The second press must restore the levels 0.7 and 0.5, not leave them at 0 or set them to
		// 1.
		Assert.Equal(0.7f, music.volume);
		Assert.Equal(0.5f, sfx.volume);
	}

	[Fact]
	public void G16_LinkButtonsOpenTheirUrl()
	{
		Title();
		// The stub's OpenURL prints the address, so the console output shows which link was
		// opened; a name that is not known must print nothing.
		Assert.Equal("OpenURL http://gamejolt.com/", Output(() => scene.ui.OnLinkButtonPressed("pcversion")).Trim());
		Assert.Equal(string.Empty, Output(() => scene.ui.OnLinkButtonPressed("nowhere")));
	}

	[Fact]
	public void G17_StartButtonOnTheResultScreenGoesBackToTheTitle()
	{
		Round();
		Heroes[0].DealDamage(1000f);
		Frames(2);
		// On the result screen the same button leads back to the title instead of starting a new
		// round.
		scene.game.OnStartButtonPressed(1);
		Assert.Equal(GameState.Start, scene.game.State);
		Assert.True(scene.startUI.activeSelf);
		Assert.False(scene.resultUI.activeSelf);
	}

	[Fact]
	public void G18_ShowStartMenuAndSpawnPentagram()
	{
		Round();
		Quiet();
		Transform[] points = Scene.Get<Transform[]>(scene.game, "pentagramEnemyPositions");
		scene.enemies.SpawnPentagram(points);
		// Six casters must exist, yet a frame later only five count as casting; the fourth caster
		// stands at the third point's x.
		Assert.Equal(6, Casters.Count);
		Assert.Equal(points[2].position.x, Casters[3].transform.position.x, 3);
		Frames(1);
		Assert.Equal(5, scene.enemies.CastingCount);
		// Called mid-round, ShowStartMenu must remove every hero and enemy from the scene, not
		// just switch panels.
		scene.game.ShowStartMenu();
		Assert.Equal(GameState.Start, scene.game.State);
		Assert.True(scene.startUI.activeSelf);
		Assert.Empty(Heroes);
		Assert.Empty(Object.FindObjectsOfType<Hero>());
		Assert.Empty(Object.FindObjectsOfType<EnemyBase>());
	}
}
