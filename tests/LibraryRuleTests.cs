/*
 * Checks the library's edge rules: grid path finding, padding of saved joystick buttons, palette
 * defaults and switching, ease endpoints and the on-screen debug log cap. Each test starts from
 * TestBase's cleared scene in its own temporary directory, and Frames advances the engine where a
 * result needs time to settle.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using ElriNex;
using ElriNex.AI;
using ElriNex.Joysticks;
using ElriNex.Palettes;
using ElriNex.Tweens;
using Xunit;

/// <summary>The rules, branches and error paths the library's jobs rest on.</summary>
public class LibraryRuleTests : TestBase
{
	[Fact]
	public void PathFinderTakesAShortestPathAndRefusesBlockedOrUnreachableCells()
	{
		var open = new int[4, 4];
		for (int x = 0; x < 4; x++)
			for (int z = 0; z < 4; z++)
				open[x, z] = 1;
		// On an all-open 4x4 grid, the corner-to-corner route is expected to hold seven cells for
		// three steps in x plus three in z.
		Assert.Equal(7, PathFinder.GetPath(open, new PathCell(0, 0), new PathCell(3, 3)).Count);
		// When start and goal are the same cell, there are no directions to take.
		Assert.Empty(PathFinder.GetDirections(open, new PathCell(2, 2), new PathCell(2, 2)));
		open[3, 3] = 0;
		// A blocked goal gives null rather than an empty path.
		Assert.Null(PathFinder.GetPath(open, new PathCell(0, 0), new PathCell(3, 3)));
		// The goal is reopened, so the null below can only come from walling off both of the
		// goal's grid neighbours.
		open[3, 3] = 1;
		open[2, 3] = 0;
		open[3, 2] = 0;
		Assert.Null(PathFinder.GetPath(open, new PathCell(0, 0), new PathCell(3, 3)));
		// a shorter way to a cell already waiting must re-sort it, or the longer way wins
		string[] rows = { "1111111", "1110001", "1111111", "1111111", "1101111", "1111111",
			"0111111", "1111101", "0111111", "0011111", "0111111" };
		// Each string is one x row, and its characters run along z, with '1' for open.
		var walls = new int[11, 7];
		for (int x = 0; x < 11; x++)
			for (int z = 0; z < 7; z++)
				walls[x, z] = rows[x][z] - '0';
		Assert.Equal(12, PathFinder.GetDirections(walls, new PathCell(9, 5), new PathCell(0, 4)).Count);
	}

	[Fact]
	public void SavedJoystickButtonsArePaddedWithTheirOwnIndices()
	{
		// The setup file goes into this test's temporary Assets/Resources before Init reads it.
		File.WriteAllText("Assets/Resources/joysticks_setup.json", "{\"Pad\":{\"buttons\":[5]}}");
		Input.SetJoystickNames("Pad");
		Joystick pad = new GameObject("pad").AddComponent<Joystick>();
		pad.Init(0);
		// Only button 5 is saved, so slots 1 to 3 are filled with their own indices.
		Assert.Equal(new[] { KeyCode.Joystick1Button5, KeyCode.Joystick1Button1, KeyCode.Joystick1Button2, KeyCode.Joystick1Button3 }, pad.Buttons);
		string saved = File.ReadAllText("Assets/Resources/joysticks_setup.json");
		// Init writes the padded list back to the file.
		Assert.Contains("\"buttons\" : [5, 1, 2, 3]", saved);
		Assert.Contains("\"none\"", saved);
	}

	[Fact]
	public void PalettesFallBackToDefaultsForAMissingFileCountOrName()
	{
		Assert.Equal(new[] { "Palette_0" }, LibraryJobTests.Palettes(null).GetPaletteNames());
		// The scene is static, so it is cleared before each new manager is built.
		Engine.Clear();
		Assert.Equal(new[] { "Palette_0" }, LibraryJobTests.Palettes("{\"0\":{\"name\":\"A\"}}").GetPaletteNames());
		Engine.Clear();
		// With count 1 and no name, the palette is called "Palette", and 00FF00 gives a green of
		// 1.
		MaterialsManager manager = LibraryJobTests.Palettes("{\"count\":1,\"0\":{\"TEXT\":{\"hex\":\"00FF00\",\"alpha\":255}}}");
		Assert.Equal(new[] { "Palette" }, manager.GetPaletteNames());
		Assert.Equal(1f, manager.GetColorByName("TEXT").g);
		// Hex slot 0 is never set here, so it keeps its default.
		Assert.Equal("FF00FF", manager.CurrentPalette.Hexes[0]);
	}

	[Fact]
	public void PaletteSwitchesIgnoreBadIndicesAndKeepTheLastPalette()
	{
		MaterialsManager manager = LibraryJobTests.Palettes(LibraryJobTests.PALETTES);
		// Index 7 is out of range, so it is ignored.
		manager.ApplyPalette(7);
		Assert.Equal(0, manager.CurrentPaletteIndex);
		manager.ApplyPalette(2);
		manager.LerpToPalette("nowhere");
		Frames(31);
		Assert.Equal(0, manager.CurrentPaletteIndex);
		manager.Delete(0);
		manager.Delete(0);
		// Three deletes at index 0 leave only "C", which is kept.
		manager.Delete(0);
		Assert.Equal(new[] { "C" }, manager.GetPaletteNames());
		manager.SwitchToRandomPalette(false);
		Assert.Equal(0, manager.CurrentPaletteIndex);
	}

	[Fact]
	public void EveryEaseStartsAtItsFromValueAndEndsAtItsDestination()
	{
		var eases = new Tween.Ease[] { EaseTypes.EaseInQuad, EaseTypes.EaseOutQuad, EaseTypes.EaseInCubic, EaseTypes.EaseOutCubic,
			EaseTypes.GetEase(EaseType.ExpoOut), EaseTypes.GetEase(EaseType.ElasticOut) };
		foreach (Tween.Ease ease in eases)
		{
			// The arguments are time, start, change and duration, so time 0 gives 2 and full
			// duration gives 2 + 6 = 8.
			Assert.Equal(2f, ease(0f, 2f, 6f, 0.5f), 4);
			Assert.Equal(8f, ease(0.5f, 2f, 6f, 0.5f), 4);
		}
		// The elastic ease overshoots its destination early on.
		Assert.True(EaseTypes.GetEase(EaseType.ElasticOut)(0.1f, 0f, 1f, 0.5f) > 1f);
		Assert.Equal(0.25f, EaseTypes.EaseInQuad(0.5f, 0f, 1f, 1f), 4);
		Assert.Equal(0.75f, EaseTypes.EaseOutQuad(0.5f, 0f, 1f, 1f), 4);
	}

	[Fact]
	public void ScreenDebugDropsTheOldestMessageWhenFull()
	{
		ScreenDebug debug = ScreenDebug.Instance;
		// Forty-one prints into a 40-line log push out "0".
		for (int i = 0; i < 41; i++)
			debug.Print(i);
		debug.Show();
		Frames(1);
		string[] lines = GUI.labels[0].TrimEnd('\n').Split('\n');
		Assert.Equal(40, lines.Length);
		Assert.Equal("1", lines.First());
		Assert.Equal("40", lines.Last());
	}
}
