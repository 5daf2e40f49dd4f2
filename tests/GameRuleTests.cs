/*
 * Pins down the rules the game behaviours rest on: which enemy type a spawn level gives, how each
 * enemy type attacks, mana costs and refusals, pizzas and the super pizza, the ritual meter, the
 * object pool, screen bounds, and mouse, touch and mobile-button control. Tests build a round,
 * call Quiet, then place their own enemies with Spawn, step time with Frames and read results
 * through public members or by name through Scene.Get. Mana figures below use a start of 100,
 * turret costs of 30 for C and 20 for V, and a regain of about five points a second.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Characters;
using Characters.Enemies;
using Characters.Hero;
using Guns;
using Xunit;

/// <summary>The rules, branches and error paths the game's jobs rest on.</summary>
public class GameRuleTests : TestBase
{
	[Fact]
	public void SpawnThresholdsPickTheEnemyTypeFromTheThirdDown()
	{
		Round();
		Quiet();
		// Spawn's first argument picks the type: 3 gives the third enemy, 2 the second and 1 the
		// first.
		Assert.IsType<ThirdEnemy>(Spawn(3, Vector3.zero));
		Assert.IsType<SecondEnemy>(Spawn(2, Vector3.zero));
		Assert.IsType<FirstEnemy>(Spawn(1, Vector3.zero));
	}

	[Fact]
	public void FirstEnemyBitesEveryFrameWhileTouchingAndChasesAgainAfter()
	{
		Round();
		Quiet();
		Hero hero = Heroes[0];
		Frames(60);
		EnemyBase enemy = Spawn(1, hero.Pos + new Vector3(0.5f, 0f));
		Frames(11);
		// Eleven frames of contact at 0.5 a frame take 5.5 health, leaving 94.5.
		Assert.Equal(94.5f, hero.Health, 1);
		Vector3 biting = enemy.transform.position;
		Frames(5);
		// While biting, the enemy must hold its x; once moved 5 units away it must stop doing
		// damage and close in again.
		Assert.Equal(biting.x, enemy.transform.position.x);
		enemy.transform.position = hero.Pos + new Vector3(5f, 0f);
		Frames(2);
		float left = hero.Health;
		Frames(5);
		Assert.Equal(left, hero.Health);
		Assert.True(enemy.transform.position.x < hero.Pos.x + 5f);
	}

	[Fact]
	public void SecondEnemyBlowsUpOnTouchWithOneHitAndACameraFlash()
	{
		Round();
		Quiet();
		Hero hero = Heroes[0];
		Spawn(2, hero.Pos + new Vector3(0.5f, 0f));
		Frames(2);
		// 20 of damage, then 10 back from the pizza it left where it blew up.
		Assert.Equal(90f, hero.Health, 0);
		Assert.Empty(Enemies);
		// The camera's flash object must be showing; 30 frames later health must still be 90, so
		// the blast hits only once.
		Assert.True(Scene.Get<GameObject>(Cam.Instance, "explostionObject").activeSelf);
		Frames(30);
		Assert.Equal(90f, hero.Health, 0);
	}

	[Fact]
	public void ThirdEnemyStopsToShootEnemyBulletsThatHurtTheHero()
	{
		Round();
		Quiet();
		Hero hero = Heroes[0];
		Frames(60);
		EnemyBase enemy = Spawn(3, hero.Pos + new Vector3(6f, 0f));
		Frames(110);
		Assert.Empty(Object.FindObjectsOfType<Bullet>());
		Assert.Equal(100f, hero.Health);
		// For 110 frames the enemy only closes in, firing no bullets and doing no damage, and ends
		// within 3 units of the hero.
		Assert.True(enemy.transform.position.x < hero.Pos.x + 3f);
		Frames(15);
		Vector3 shooting = enemy.transform.position;
		Frames(40);
		Assert.Equal(shooting.x, enemy.transform.position.x);
		// Once it has stopped, it must keep its x while its bullets take at least 10 health within
		// 40 frames.
		Assert.True(hero.Health <= 90f);
	}

	[Fact]
	public void SuperPizzaNeedsTwoLivingHeroesAndStartsTheSuperLaser()
	{
		Round(1);
		Quiet();
		for (int i = 0; i < 5; i++)
			Spawn(1, new Vector3(10f, 10f - 3f * i)).DealDamage(1000f);
		Frames(1);
		Assert.DoesNotContain(Object.FindObjectsOfType<Pizza>(), p => p.Super);

		Round(2);
		Quiet();
		for (int i = 0; i < 5; i++)
			Spawn(1, new Vector3(10f, 10f - 3f * i)).DealDamage(1000f);
		Frames(1);
		// With two heroes the same five kills must produce exactly one super pizza.
		Pizza super = Object.FindObjectsOfType<Pizza>().Single(p => p.Super);
		super.transform.position = Heroes[1].Pos;
		Frames(2);
		Assert.True(Scene.Get<bool>(AllGuns.Instance, "superLaserSpawned"));
		Assert.True(Object.FindObjectsOfType<Laser>().Single().Super);

		Heroes[1].DealDamage(1000f);
		Spawn(1, new Vector3(10f, -15f)).DealDamage(1000f);
		Frames(1);
		// Killing one of the two heroes, then making one more kill, must end the super laser but
		// leave the round in Game, since one hero is still alive.
		Assert.False(Scene.Get<bool>(AllGuns.Instance, "superLaserSpawned"));
		Assert.Equal(GameState.Game, scene.game.State);
	}

	[Fact]
	public void TurretsAreRefusedWhileManaIsBelowTheirCost()
	{
		Round();
		Quiet();
		Hero hero = Heroes[0];
		for (int i = 0; i < 3; i++)
		{
			Input.Press(KeyCode.C);
			Frames(2);
		}
		// Three lasers at 30 each spend 90 of 100, leaving about 10, which is below the 30 that C
		// costs and the 20 that V costs.
		Assert.Equal(3, hero.SpawnedLasers);
		float mana = hero.Mana;
		Input.Press(KeyCode.C);
		Input.Press(KeyCode.V);
		Frames(1);
		Assert.Equal(3, hero.SpawnedLasers);
		Assert.Equal(0, hero.SpawnedTurrets);
		// Mana still rises through the refused frame, which shows that neither press spent any.
		Assert.True(hero.Mana > mana);
	}

	[Fact]
	public void LaserTurretEndsWithItsHero()
	{
		Round(2);
		Quiet();
		// The test expects this turret to belong to Heroes[0]: killing that hero must remove both
		// the turret and its laser within three frames.
		scene.game.OnLaserPressed();
		Frames(1);
		Assert.Single(Object.FindObjectsOfType<LaserTurret>());
		Heroes[0].DealDamage(1000f);
		Frames(3);
		Assert.Empty(Object.FindObjectsOfType<LaserTurret>());
		Assert.Empty(Object.FindObjectsOfType<Laser>());
	}

	[Fact]
	public void RitualMeterFillsByTheCastersCountAndDropsAKilledCaster()
	{
		Round();
		Quiet();
		scene.balance.fullPentagramTime = 10f;
		Transform[] points = Scene.Get<Transform[]>(scene.game, "pentagramEnemyPositions");
		scene.enemies.SpawnPentagram(new[] { points[0] });
		Frames(2);
		Assert.Equal(1, scene.enemies.CastingCount);
		float before = scene.enemies.CastedProgress;
		Frames(60);
		// One caster out of five for one second with fullPentagramTime 10 adds 1/5 × 1/10 = 0.02.
		Assert.Equal(0.02f, scene.enemies.CastedProgress - before, 3);
		Casters.Last().DealDamage(1000f);
		Frames(1);
		Assert.Equal(0, scene.enemies.CastingCount);
		before = scene.enemies.CastedProgress;
		Frames(30);
		Assert.Equal(before, scene.enemies.CastedProgress);
		// A killed caster stops the meter where it is and is worth 20 points.
		Assert.Equal("20", scene.gameScoreText.text);
	}

	[Fact]
	public void PoolRecyclesSlotsAndMakesMoreWhenEmpty()
	{
		Title();
		Pool pool = Pool.Instance;
		Assert.Null(pool.Pop(10));
		GameObject first = pool.Pop(Pool.PIZZA);
		for (int i = 0; i < 4; i++)
			pool.Pop(Pool.PIZZA);
		GameObject extra = pool.Pop(Pool.PIZZA);
		Assert.True(extra.activeSelf);
		Assert.Null(extra.transform.parent);
		first.SetActive(true);
		first.transform.position = new Vector3(3f, 4f);
		pool.Push(Pool.PIZZA, first);
		Assert.False(first.activeSelf);
		Assert.Equal(0f, first.transform.position.x);
		// Push must switch the object off and move it back to x 0, and the next Pop must hand out
		// that same object again.
		Assert.Same(first, pool.Pop(Pool.PIZZA));
	}

	[Fact]
	public void HeroStaysInsideTheScreen()
	{
		Round();
		Quiet();
		Input.SetKey(KeyCode.D, true);
		Input.SetKey(KeyCode.W, true);
		Frames(300);
		Vector3 corner = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));
		// After 300 frames of pushing up and to the right, the hero must sit within 0.2 units of
		// the top-right corner of the screen and never beyond it.
		Assert.InRange(Heroes[0].Pos.x, corner.x - 0.2f, corner.x);
		Assert.InRange(Heroes[0].Pos.y, corner.y - 0.2f, corner.y);
	}

	[Fact]
	public void MouseMovesTheSingleAndRightHeroesButNotTheLeftOne()
	{
		Round();
		Quiet();
		Input.mousePosition = new Vector3(960f, 360f);
		Input.SetMouseButton(0, true);
		Frames(150);
		// The mouse at 960 is 320 pixels right of the centre of the 1280-pixel screen, and holding
		// the button for 150 frames must bring the single hero to an x of 12 to 13.
		Assert.InRange(Heroes[0].Pos.x, 12f, 13f);

		Round(2);
		Quiet();
		Frames(60);
		Input.mousePosition = new Vector3(320f, 360f);
		Input.SetMouseButton(0, true);
		Frames(60);
		// In a two-hero round the mouse steers only the right-hand hero: the left one must stay at
		// x 0 while the other goes left past −5.
		Assert.Equal(0f, Heroes[0].Pos.x, 3);
		Assert.True(Heroes[1].Pos.x < -5f);
	}

	[Fact]
	public void MobileJoystickStartsInTheLowerLeftAndSteersTheHero()
	{
		Round(1, true);
		Quiet();
		Frames(60);
		Input.SetTouches(new Touch { fingerId = 3, position = new Vector2(1200f, 700f) });
		Frames(10);
		// A touch near the upper right must not start the joystick.
		Assert.False(MobileJoystick.Instance.Active);
		Input.SetTouches(new Touch { fingerId = 3, position = new Vector2(200f, 200f) });
		Frames(1);
		Input.SetTouches(new Touch { fingerId = 3, position = new Vector2(200f, 300f) });
		Frames(30);
		Assert.True(MobileJoystick.Instance.Active);
		// A touch in the lower left starts the joystick, and dragging the same finger 100 pixels
		// up must carry the hero to a y of 3.5 to 4.1 within 30 frames.
		Assert.InRange(Heroes[0].Pos.y, 3.5f, 4.1f);
		Input.SetTouches();
		Frames(1);
		Assert.False(MobileJoystick.Instance.Active);
	}

	[Fact]
	public void MobileTurretButtonsGreyOutBelowTheirCost()
	{
		Round(1, true);
		Quiet();
		Image laser = Scene.Get<Image>(scene.heroHud1, "laserButtonImage");
		Button turret = Scene.Get<Button>(scene.heroHud1, "turretButton");
		for (int i = 0; i < 3; i++)
			scene.game.OnLaserPressed();
		Frames(1);
		// Three lasers leave about 10 mana, below both costs, so the laser button is drawn at half
		// alpha and the turret button cannot be pressed.
		Assert.Equal(0.5f, laser.color.a);
		Assert.False(turret.interactable);
		Frames(300);
		// Three hundred frames regain about 25 mana, reaching some 35, which is at or above the
		// laser's 30 and the turret's 20.
		Assert.Equal(1f, laser.color.a);
		Assert.True(turret.interactable);
	}

	[Fact]
	public void PizzaNeverFillsPastTheMaximums()
	{
		Round();
		Quiet();
		Spawn(1, new Vector3(8f, 8f)).DealDamage(1000f);
		Frames(1);
		Object.FindObjectsOfType<Pizza>().Single().transform.position = Heroes[0].Pos;
		Frames(2);
		// A pizza eaten at full health and mana must leave both at 100 and not go past it.
		Assert.Equal(100f, Heroes[0].Health);
		Assert.Equal(100f, Heroes[0].Mana);
	}
}
