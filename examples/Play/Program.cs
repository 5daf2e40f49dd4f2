using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Characters.Enemies;
using Characters.Hero;
using Guns;

/// <summary>
/// The engine's part for the game: builds the scene and runs its frames from commands typed on
/// standard input, one a line, until end of input or "quit".
/// </summary>
public static class Program
{
	const float FRAME = 1f / 60f;

	public static void Main(string[] args)
	{
		Scene scene = Scene.Build(args.Contains("--mobile"));
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			string answer = Run(scene, line);
			if (answer != null)
				Console.WriteLine(answer);
		}
		Engine.Quit();
	}

	/// <summary>Carries out one command; returns what it prints, if anything.</summary>
	public static string Run(Scene scene, string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return null;
		string arg = words.Length > 1 ? words[1] : null;
		switch (words[0])
		{
			case "frames":
				if (!int.TryParse(arg, out int count) || count < 0)
					return "bad number: " + arg;
				for (int i = 0; i < count; i++)
					Engine.Frame(FRAME);
				return Status(scene);
			case "press":
			case "hold":
			case "release":
				if (!Enum.TryParse(arg, out KeyCode key) || int.TryParse(arg, out _))
					return "unknown key: " + arg;
				if (words[0] == "press")
					Input.Press(key);
				else
					Input.SetKey(key, words[0] == "hold");
				return null;
			case "mouse":
			case "touch":
				if (words.Length < 3 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
					|| !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
					return "bad number: " + string.Join(" ", words.Skip(1));
				if (words[0] == "mouse")
					Input.mousePosition = new Vector3(x, y);
				else
					Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(x, y) });
				return null;
			case "mousedown":
			case "mouseup":
				Input.SetMouseButton(0, words[0] == "mousedown");
				return null;
			case "untouch":
				Input.SetTouches();
				return null;
			case "click":
				return Click(scene, arg, words.Length > 2 ? words[2] : null);
			case "status":
				return Status(scene);
			default:
				return "unknown command: " + words[0];
		}
	}

	static string Click(Scene scene, string button, string link)
	{
		switch (button)
		{
			case "start1": scene.game.OnStartButtonPressed(1); break;
			case "start2": scene.game.OnStartButtonPressed(2); break;
			case "pause": scene.game.OnPausePressed(); break;
			case "options": scene.game.OnOptionsPressed(); break;
			case "laser": scene.game.OnLaserPressed(); break;
			case "turret": scene.game.OnTurretPressed(); break;
			case "mute": scene.sounds.OnMutePressed(); break;
			case "menu": scene.game.ShowStartMenu(); break;
			case "link": scene.ui.OnLinkButtonPressed(link); break;
			default: return "unknown button: " + button;
		}
		return null;
	}

	/// <summary>One line read from the game's own objects.</summary>
	public static string Status(Scene scene)
	{
		string heroes = string.Join(" ", UnityEngine.Object.FindObjectsOfType<Hero>()
			.Select(h => h.name + " at=(" + F(h.Pos.x) + "," + F(h.Pos.y) + ") hp=" + F(h.Health) + " mana=" + F(h.Mana)));
		string panel = scene.startUI.activeSelf ? "start" : scene.gameUI.activeSelf ? "game"
			: scene.optionsUI.activeSelf ? "options" : scene.resultUI.activeSelf ? "result" : "none";
		var status = "frame=" + Time.frameCount + " state=" + scene.game.State
			+ " score=" + scene.gameScoreText.text + " best=" + scene.game.BestScore
			+ " heroes=[" + heroes + "]"
			+ " enemies=" + UnityEngine.Object.FindObjectsOfType<EnemyBase>().Count(e => !(e is PentagramEnemy))
			+ " casters=" + UnityEngine.Object.FindObjectsOfType<PentagramEnemy>().Length
			+ " casting=" + scene.enemies.CastingCount
			+ " ritual=" + F(scene.enemies.CastedProgress * 100f) + "%"
			+ " turrets=" + UnityEngine.Object.FindObjectsOfType<TurretBase>().Length
			+ " bullets=" + UnityEngine.Object.FindObjectsOfType<Bullet>().Length
			+ " pizzas=" + UnityEngine.Object.FindObjectsOfType<Pizza>().Length
			+ " panel=" + panel
			+ " result=" + scene.resultScoreText.text
			+ " sfx=" + F(Scene.Get<AudioSource>(scene.sounds, "sfxSource").volume);
		if (scene.tipObj.activeInHierarchy)
			status += " tip=\"" + scene.tipText.text.Replace("\r", "").Replace("\n", " | ") + "\"";
		return status;
	}

	static string F(float value)
	{
		return value.ToString("0.0", CultureInfo.InvariantCulture);
	}
}
