using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Characters.Enemies;
using Characters.Hero;
using Xunit;

// The engine's scene is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty scene, in its own temporary working directory (Assets/Resources
/// included) with its own PlayerPrefs file.
/// </summary>
public abstract class TestBase : IDisposable
{
	protected readonly string dir;
	readonly string oldDir = Directory.GetCurrentDirectory();
	protected Scene scene;

	protected TestBase()
	{
		dir = Path.Combine(Path.GetTempPath(), "characters-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(dir, "Assets", "Resources"));
		Directory.SetCurrentDirectory(dir);
		PlayerPrefs.FilePath = Path.Combine(dir, "prefs.txt");
		Engine.Clear();
	}

	public void Dispose()
	{
		Engine.Clear();
		Directory.SetCurrentDirectory(oldDir);
		Directory.Delete(dir, true);
	}

	protected static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
			Engine.Frame(1f / 60f);
	}

	/// <summary>The title screen once the logo has landed.</summary>
	protected void Title(bool mobile = false)
	{
		scene = Scene.Build(mobile);
		Frames(80);
	}

	/// <summary>A round in play: start button, then a key once the tip may be dismissed.</summary>
	protected void Round(int heroes = 1, bool mobile = false, Action setup = null)
	{
		Title(mobile);
		setup?.Invoke();
		scene.game.OnStartButtonPressed(heroes);
		Frames(61);
		Input.Press(KeyCode.Space);
		Frames(2);
		Assert.Equal(GameState.Game, scene.game.State);
	}

	/// <summary>No waves, and the one caster that spawns stays off-screen.</summary>
	protected void Quiet()
	{
		Scene.Set(scene.enemies, "noSpawn", true);
		Scene.Set(scene.enemies, "pentagramSpawnDelay", 1e6f);
		Scene.Set(scene.enemies, "leftPentagramSpawnDelay", 1e6f);
		scene.balance.pentragramEnemySpeed = 0f;
	}

	protected List<Hero> Heroes { get { return Scene.Get<List<Hero>>(scene.game, "heroes"); } }
	protected List<EnemyBase> Enemies { get { return Scene.Get<List<EnemyBase>>(scene.enemies, "enemies"); } }
	protected List<PentagramEnemy> Casters { get { return Scene.Get<List<PentagramEnemy>>(scene.enemies, "pentagramEnemies"); } }

	/// <summary>Spawns one enemy of the type the thresholds pick (1, 2 or 3) at a place.</summary>
	protected EnemyBase Spawn(int type, Vector3 at)
	{
		scene.balance.secondProbability = type == 2 ? 0f : 2f;
		scene.balance.thirdProbability = type == 3 ? 0f : 2f;
		Scene.Set(scene.enemies, "secondProbability", scene.balance.secondProbability);
		Scene.Set(scene.enemies, "thirdProbability", scene.balance.thirdProbability);
		scene.enemies.SpawnEnemy();
		EnemyBase enemy = Enemies[Enemies.Count - 1];
		enemy.transform.position = at;
		return enemy;
	}

	protected static string Output(Action action)
	{
		TextWriter old = Console.Out;
		var writer = new StringWriter();
		Console.SetOut(writer);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(old);
		}
		return writer.ToString();
	}
}
