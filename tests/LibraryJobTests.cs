using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ElriNex;
using ElriNex.AI;
using ElriNex.Geometry;
using ElriNex.Joysticks;
using ElriNex.Palettes;
using ElriNex.Scroll;
using ElriNex.Tweens;
using ElriNex.UI;
using Xunit;

/// <summary>One test a library job, through its public calls on the stand-in's scene.</summary>
public class LibraryJobTests : TestBase
{
	/// <summary>
	/// Names of the two materials that each palette in PALETTES colours; Palettes passes them to
	/// Init.
	/// </summary>
	internal static readonly string[] Names = { "BACK", "TEXT" };

	/// <summary>
	/// Three palettes keyed by their index as a string, with count giving how many there are; each
	/// colour is six hex digits plus an alpha from 0 to 255. L14 relies on A's red BACK, B's TEXT
	/// alpha of 128 and C's blue BACK.
	/// </summary>
	internal const string PALETTES = "{\"count\":3,"
		+ "\"0\":{\"name\":\"A\",\"BACK\":{\"hex\":\"FF0000\",\"alpha\":255},\"TEXT\":{\"hex\":\"000000\",\"alpha\":255}},"
		+ "\"1\":{\"name\":\"B\",\"BACK\":{\"hex\":\"00FF00\",\"alpha\":255},\"TEXT\":{\"hex\":\"FFFFFF\",\"alpha\":128}},"
		+ "\"2\":{\"name\":\"C\",\"BACK\":{\"hex\":\"0000FF\",\"alpha\":255},\"TEXT\":{\"hex\":\"808080\",\"alpha\":255}}}";

	/// <summary>
	/// Returns a new object that is switched off, placed under parent when one is given, so
	/// components added next can be set up before they first run.
	/// </summary>
	internal static GameObject Inactive(string name, Transform parent = null)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		// Passing false keeps the child's local position, rotation and scale rather than its world
		// ones.
		if (parent != null)
			go.transform.SetParent(parent, false);
		return go;
	}

	internal static void MainCamera()
	{
		// The MainCamera tag is what Camera.main looks for, and z −10 sets the camera back from
		// the plane at z 0.
		var camera = new GameObject("Camera") { tag = "MainCamera" };
		camera.transform.position = new Vector3(0f, 0f, -10f);
		camera.AddComponent<Camera>();
	}

	internal static MaterialsManager Palettes(string json)
	{
		// A null json keeps whatever palettes.json is already on disk, which lets L14 read back
		// what Save wrote.
		if (json != null)
			File.WriteAllText("Assets/Resources/palettes.json", json);
		MaterialsManager manager = new GameObject("Materials").AddComponent<MaterialsManager>();
		manager.Init(Names);
		return manager;
	}

	[Fact]
	public void L1_PathFinderGoesRoundTheWall()
	{
		// In this grid 1 marks an open cell and 0 a wall; PathCell(a, b) is grid[a, b]. Walls at
		// [1,0] and [1,1] leave [1,2] as the only gap, so the path is [0,0] [0,1] [0,2] [1,2]
		// [2,2] [2,1] [2,0]: seven cells and six steps. Forward raises the second index, Right
		// raises the first and Backward lowers the second.
		int[,] grid = { { 1, 1, 1 }, { 0, 0, 1 }, { 1, 1, 1 } };
		List<PathCell> path = PathFinder.GetPath(grid, new PathCell(0, 0), new PathCell(2, 0));
		Assert.Equal(7, path.Count);
		Assert.Equal(new[] { PathDirection.Forward, PathDirection.Forward, PathDirection.Right, PathDirection.Right,
			PathDirection.Backward, PathDirection.Backward }, PathFinder.GetDirections(grid, new PathCell(0, 0), new PathCell(2, 0)));
		grid[1, 2] = 0;
		// Closing the gap leaves no route, and that must give null rather than an empty list.
		Assert.Null(PathFinder.GetDirections(grid, new PathCell(0, 0), new PathCell(2, 0)));
	}

	[Fact]
	public void L2_CommonTools()
	{
		MainCamera();
		GameObject corner = new GameObject("corner"), a = new GameObject("a"), b = new GameObject("b");
		a.transform.position = new Vector3(3f, 4f);
		b.transform.position = new Vector3(0f, 1f);
		Assert.Equal(5f, corner.DistanceTo(a));
		Assert.Equal(5f, corner.transform.DistanceTo(a.transform));
		Assert.Equal(5f, new Vector2(0f, 0f).DistTo(new Vector2(3f, 4f)));
		Assert.Equal(5f, Vector3.zero.DistTo(new Vector3(0f, 3f, 4f)));
		a.transform.position = new Vector3(1f, 0f);
		// With the corner at the origin, a at (1, 0) lies to its right and b at (0, 1) to its
		// left.
		Assert.Same(a, corner.GetRightFrom(a, b));
		Assert.Same(b, corner.GetLeftFrom(a, b));
		int[,] resized = new[,] { { 1, 2 }, { 3, 4 } }.Resize(2, 1);
		Assert.Equal(new[] { 4, 2 }, new[] { resized.GetLength(0), resized.GetLength(1) });
		// Resize(2, 1) turns the 2×2 array into 4×2, and [3,0] must hold 3, the source's value at
		// [1,0].
		Assert.Equal(3, resized[3, 0]);
		Assert.Equal("{(empty)}", new int[0].ToStr());
		Assert.Equal("{5}", new[] { 5 }.ToStr());
		Assert.Equal("{ 1, 2 }", new[] { 1, 2 }.ToStr());
		Assert.Equal("(1, 2)\n{\n1, 2, \n}", new[,] { { 1, 2 } }.ToStr());
		Assert.Equal("101", 5.ToBinString());
		var list = new List<int> { 1, 2, 3 };
		list.RemoveFirst();
		list.RemoveLast();
		Assert.Equal(2, list.LastValue());
		list.RemoveLast();
		// RemoveLast on an empty list must not throw, and LastValue on it gives 0.
		list.RemoveLast();
		Assert.Equal(0, list.LastValue());
		a.Deactivate();
		Assert.False(a.activeSelf);
		a.Activate();
		Assert.True(a.activeSelf);
		string id = CommonTools.GenerateId(12);
		Assert.Equal(12, id.Length);
		Assert.All(id, c => Assert.Contains(c, "1234567890qwertyuiopasdfghjklzxcvbnm"));
		// Seventy-two pixels a unit means the 720-pixel-high screen spans 10 world units with this
		// camera.
		Assert.Equal(72f, CommonTools.GetPixelsPerUnitForMainCamera(), 3);
	}

	[Fact]
	public void L3_ColorTools()
	{
		Color orange = ColorTools.ColorFromDec(0x1FF8000);
		// Only the low 24 bits set the colour: 0xFF8000 gives r 1, g 128/255 and b 0, with alpha
		// 1; the extra top bit does not come back from DecFromColor.
		Assert.Equal(new[] { 1f, 128f / 255f, 0f, 1f }, new[] { orange.r, orange.g, orange.b, orange.a });
		Assert.Equal(1f, ColorTools.ColorFromHex("FF").b);
		// "FF" reads as 0000FF, so a short string is padded on the left, while a seven-digit
		// string gives white.
		Assert.Equal(Color.white, ColorTools.ColorFromHex("1234567"));
		Assert.Equal(128f / 255f, ColorTools.ColorFrom("FF0000", 128).a);
		Assert.Equal(0xFF8000, ColorTools.DecFromColor(orange));
		Assert.Equal("FF", ColorTools.HexFromColor(new Color(0f, 0f, 1f)));
		// Hex output drops leading zeros, so pure blue is "FF". Alpha 0.5 rounds up to 128, and an
		// alpha above 1 is capped at 255.
		Assert.Equal(128, ColorTools.AlphaFromColor(new Color(0f, 0f, 0f, 0.5f)));
		Assert.Equal(255, new Color(0f, 0f, 0f, 2f).Alpha());
	}

	[Fact]
	public void L4_MathTools()
	{
		Assert.True(1f.EqualTo(1.0000001f));
		Assert.False(1f.EqualTo(1.1f, 0.1f));
		int[] values = { 1, 2, 3 };
		values.SwapValues(0, 2);
		Assert.Equal(new[] { 3, 2, 1 }, values);
		var list = new List<int> { 1, 2 };
		list.SwapValues(0, 1);
		Assert.Equal(new[] { 2, 1 }, list);
		Assert.Equal(new[] { 0, 2, 1, 3 }, new[] { 0, 1, 2, 3 }.FlipTrianglesOrder());
		Assert.Equal(5f, MathTools.PingPong(0f, 10f, 2.5f, 2f), 4);
		Assert.Equal(5f, MathTools.PingPong(0f, 10f, 1.5f, 2f), 4);
		// SinT and CosT take the angle in whole turns: 1.25 turns is a quarter past one full turn,
		// where the sine is 1, and half a turn has a cosine of −1.
		Assert.Equal(1f, MathTools.SinT(1.25f), 4);
		Assert.Equal(-1f, MathTools.CosT(0.5f), 4);
		Assert.Equal(0f, MathTools.SinT(0.3f, 0f));
		Assert.Equal(0f, MathTools.CosT(0.3f, 0f));
		// Angles run counterclockwise from +x, so straight down is 270 degrees; passing true gives
		// radians instead, π/2 for up.
		Assert.Equal(270f, Vector3.zero.AngleTo(Vector3.up * -1f), 3);
		Assert.Equal(Mathf.PI / 2f, Vector2.zero.AngleTo(Vector2.up, true), 4);
		Assert.Equal(90f, Vector3.right.AngleBetween(Vector3.up), 3);
		// NormalizeAngle reads its value as radians and answers in degrees: −π/2 is −90 degrees,
		// which wraps to 270.
		Assert.Equal(270f, (-Mathf.PI / 2f).NormalizeAngle(), 3);
	}

	[Fact]
	public void L5_JsonFormatterIndentsObjectsAndKeepsArraysOnOneLine()
	{
		Assert.Equal("{\n\t\"a\" : [1, 2],\n\t\"b\" : {\n\t\t\"c\" : 3\n\t}\n}", JsonFormatter.Format("{\"a\":[1,2],\"b\":{\"c\":3}}"));
		// Colons, commas and braces inside a string, and an escaped quote, must pass through
		// unchanged.
		Assert.Equal("{\n\t\"n\" : \"a:b, {c} \\\"d,\"\n}", JsonFormatter.Format("{\"n\":\"a:b, {c} \\\"d,\"}"));
	}

	[Fact]
	public void L6_ScreenDebugPrintsTheLogAndFps()
	{
		ScreenDebug debug = ScreenDebug.Instance;
		debug.Print("a");
		debug.Print(1.5f);
		debug.Print(7);
		debug.Show(2);
		Frames(5);
		// GUI.labels holds only the current frame's labels. Show(2) keeps the last two printed
		// lines, so "a" has dropped out, and the second label is the frame rate.
		Assert.Equal(new[] { "1.5\n7\n", "59" }, GUI.labels);
		debug.Switch();
		Frames(1);
		Assert.Empty(GUI.labels);
		debug.Switch();
		Frames(1);
		// A Switch right after another still leaves the log hidden; after 60 more frames, a Switch
		// shows both labels again.
		Assert.Empty(GUI.labels);
		Frames(60);
		debug.Switch();
		Frames(1);
		Assert.Equal(2, GUI.labels.Count);
		debug.Hide();
		Frames(1);
		Assert.Empty(GUI.labels);
		debug.Close();
		// Close must discard the instance, so the next Instance call gives a new one.
		Assert.NotSame(debug, ScreenDebug.Instance);
	}

	[Fact]
	public void L7_Geometry()
	{
		var pair = new CirclePointPair();
		pair.Cacl(1f, 90f, 0.2f);
		// At radius 1 and 90 degrees the point is straight up; a width of 0.2 puts the inner point
		// 0.1 below it, at 0.9, and the outer point 0.1 above it, at 1.1.
		Assert.Equal(0.9f, pair.InnerPos.y, 4);
		Assert.Equal(1.1f, pair.OuterPos.y, 4);
		var line = new LineEquation(new Vector2(0f, 0f), new Vector2(4f, 0f));
		Assert.Equal(3f, line.DistanceTo(new Vector2(2f, 3f)), 4);
		Assert.Equal(2f, line.DistanceTo(new Vector2(6f, 0f)), 4);
		// Distance is measured to the segment, not the whole line: 3 straight up from its middle,
		// but 2 and 1 to the nearer end for points beyond either end.
		Assert.Equal(1f, line.DistanceTo(new Vector2(-1f, 0f)), 4);
		Vector2[] uv = GeometryTools.ComposeUV(new[] { new Vector3(0f, 0f), new Vector3(2f, 1f), new Vector3(9f, 9f), new Vector3(9f, 9f) });
		// The first two vertices map to (0, 0) and (1, 0.5), which is (2, 1) divided by 2. The
		// later pair gets the same two UVs whatever its own positions.
		Assert.Equal(new[] { 0f, 0f, 1f, 0.5f, 0f, 0f, 1f, 0.5f }, uv.SelectMany(v => new[] { v.x, v.y }));
	}

	[Fact]
	public void L8_DottedCircleBuildsItsRingOnceAMaterialIsSet()
	{
		GameObject go = Inactive("circle");
		DottedCircle circle = go.AddComponent<DottedCircle>();
		go.SetActive(true);
		Frames(2);
		Mesh mesh = go.GetComponent<MeshFilter>().mesh;
		// Without a material the mesh stays empty even after two frames.
		Assert.Empty(mesh.vertices);
		Scene.Set(circle, "material", new Material(Shader.Find("Sprites/Default")));
		Frames(1);
		Assert.Equal(24, mesh.vertices.Length);
		Assert.Equal(24, mesh.uv.Length);
		Assert.Equal(new[] { 1, 12, 0, 13, 12, 1 }, mesh.triangles.Take(6));
		Assert.Equal(36, mesh.triangles.Length);
		// Twelve inner and twelve outer points, with the outer ring starting at index 12 at x
		// 1.05; the 36 indices make 12 triangles, two for each of only six quads across the twelve
		// points.
		Assert.Equal(1.05f, mesh.vertices[12].x, 4);
	}

	[Fact]
	public void L9_SimplePolygonRebuildsItsBandEveryFrame()
	{
		GameObject go = Inactive("polygon");
		SimplePolygon polygon = go.AddComponent<SimplePolygon>();
		Scene.Set(polygon, "material", new Material(Shader.Find("Sprites/Default")));
		go.SetActive(true);
		Frames(1);
		Mesh mesh = go.GetComponent<MeshFilter>().mesh;
		Assert.Equal(14, mesh.vertices.Length);
		Assert.Equal(36, mesh.triangles.Length);
		Scene.Set(polygon, "cornersCount", 3);
		Frames(1);
		// Each ring has one point per corner plus one more, the first repeated to close the band.
		// So 6 corners give the 14 vertices and 6 quads, 36 indices, seen first, and 3 corners
		// give 8, with the outer ring starting at index 4.
		Assert.Equal(8, mesh.vertices.Length);
		Assert.Equal(new[] { 1, 4, 0, 5, 4, 1 }, mesh.triangles.Take(6));
	}

	[Fact]
	public void L10_LinesRendererPlacesOneLinePerSegment()
	{
		GameObject go = Inactive("lines");
		LinesRenderer lines = go.AddComponent<LinesRenderer>();
		Scene.Set(lines, "linePrefab", new GameObject("line"));
		go.SetActive(true);
		lines.SetPositions(new[] { new Vector2(0f, 0f), new Vector2(0f, 2f), new Vector2(2f, 2f) });
		Frames(1);
		Assert.Equal(2, go.transform.childCount);
		Transform first = go.transform.GetChild(0);
		Assert.Equal(1f, first.localPosition.y, 4);
		Assert.Equal(2f, first.localScale.x, 4);
		// Three points give two segments. The first, from (0, 0) to (0, 2), is centred at y 1,
		// stretched to its length of 2 and turned 90 degrees.
		Assert.Equal(90f, first.localEulerAngles.z, 3);
		lines.Cycled = true;
		lines.SetPositions(new[] { new Vector2(0f, 0f), new Vector2(0f, 2f), new Vector2(2f, 2f) });
		Frames(1);
		// Cycled adds the closing segment back to the first point, giving three lines.
		Assert.Equal(3, go.transform.childCount);
		Engine.Quit();
		Frames(1);
		// Engine.Quit must leave the lines in place; only Clear removes them.
		Assert.Equal(3, go.transform.childCount);
		lines.Clear();
		Frames(1);
		Assert.Equal(0, go.transform.childCount);
	}

	[Fact]
	public void L11_JoystickInitWritesTheDefaultSetupAndReadsItBack()
	{
		Input.SetJoystickNames("Pad");
		Joystick pad = new GameObject("pad").AddComponent<Joystick>();
		pad.Init(0);
		Assert.Equal("Pad", pad.Id);
		Assert.Equal(new[] { KeyCode.Joystick1Button0, KeyCode.Joystick1Button1, KeyCode.Joystick1Button2, KeyCode.Joystick1Button3 }, pad.Buttons);
		string saved = File.ReadAllText("Assets/Resources/joysticks_setup.json");
		// The spacing in this match, a space on each side of the colon and the array kept on one
		// line, is the layout JsonFormatter gives in L5.
		Assert.Contains("\"buttons\" : [0, 1, 2, 3]", saved);
		// Reversing the buttons and naming an axis where the default had "none" shows that the
		// next Init reads the file instead of writing the defaults again.
		File.WriteAllText("Assets/Resources/joysticks_setup.json", saved.Replace("[0, 1, 2, 3]", "[3, 2, 1, 0]").Replace("\"none\"", "\"axis5\""));
		Frames(1);
		pad.Init(0);
		Assert.Equal(KeyCode.Joystick1Button3, pad.Buttons[0]);
		Assert.Equal("axis5", pad.Axes[2].Name);
		// a built game has no Assets/Resources: the bare file, read first, is written
		Directory.Delete("Assets", true);
		Frames(1);
		pad.Init(0);
		Assert.Contains("\"buttons\" : [0, 1, 2, 3]", File.ReadAllText("joysticks_setup.json"));
	}

	[Fact]
	public void L12_InteractiveSetupBindsFourButtonsThenFourAxes()
	{
		Input.SetJoystickNames("Pad");
		Joystick pad = new GameObject("pad").AddComponent<Joystick>();
		pad.Init(0);
		Frames(1);
		pad.Setup();
		for (int i = 4; i < 8; i++)
		{
			// KeyCode.Joystick1Button4 + (i - 4) walks buttons 4 to 7, one press a frame, as the
			// four bindings asked for.
			Input.Press(KeyCode.Joystick1Button4 + (i - 4));
			Frames(1);
		}
		Frames(2);
		Assert.Contains("Joystick 1 : left stick up", GUI.labels);
		string[] axes = { "axisX", "axisY", "axis3", "axis4" };
		foreach (string axis in axes)
		{
			// axisY is pushed negative, which must mark the second axis as inverted; each push is
			// released and given two frames before the next one.
			Input.SetAxis("j1" + axis, axis == "axisY" ? -60f : 60f);
			Frames(1);
			Input.SetAxis("j1" + axis, 0f);
			Frames(2);
		}
		Assert.Equal(new[] { KeyCode.Joystick1Button4, KeyCode.Joystick1Button5, KeyCode.Joystick1Button6, KeyCode.Joystick1Button7 }, pad.Buttons);
		Assert.Equal(axes, pad.Axes.Select(a => a.Name));
		Assert.True(pad.Axes[1].Inverted);
		// Once the fourth axis is bound, setup must stop and the new buttons and axes must be in
		// the saved file.
		Assert.False(JoystickSetup.Instance.Running);
		string saved = File.ReadAllText("Assets/Resources/joysticks_setup.json");
		Assert.Contains("\"buttons\" : [4, 5, 6, 7]", saved);
		Assert.Contains("\"axis4\"", saved);
	}

	[Fact]
	public void L13_StickAngleFromItsAxes()
	{
		JoystickAxis vertical = new JoystickAxis(), horizontal = new JoystickAxis();
		Input.SetAxis("j2v", 1f);
		// Before Set the axis reads 0 even though its input already holds 1.
		Assert.Equal(0f, vertical.Value);
		vertical.Set("j2", "v", true);
		horizontal.Set("j2", "h", false);
		// Set joins the two strings into the input name, here j2v, and true inverts the reading,
		// so 1 becomes −1.
		Assert.Equal(-1f, vertical.Value);
		var stick = new JoystickStick();
		stick.SetAxes(vertical, horizontal);
		Input.SetAxis("j2v", 0.1f);
		// A small push of 0.1 on the vertical axis alone must count as not triggered.
		Assert.Equal(JoystickStick.NOT_TRIGGERED, stick.Angle);
		Input.SetAxis("j2v", -1f);
		Input.SetAxis("j2h", 1f);
		// The inverted vertical turns −1 into 1, and the horizontal reads 1, so the stick points
		// at 45 degrees, π/4.
		Assert.Equal(Mathf.PI / 4f, stick.Angle, 4);
	}

	[Fact]
	public void L14_MaterialsManagerLoadsAppliesLerpsEditsAndSaves()
	{
		Directory.CreateDirectory("Assets/Resources/Materials");
		File.WriteAllText("Assets/Resources/Materials/BACK.mat", "");
		File.WriteAllText("Assets/Resources/Materials/Other.mat", "");
		MaterialsManager manager = Palettes(PALETTES);
		Material text = new Material(Shader.Find("Standard")) { name = "TEXT" };
		manager.AddMaterial(text);
		Assert.Equal(new[] { "A", "B", "C" }, manager.GetPaletteNames());
		Assert.Equal(1f, manager.GetColorByName("BACK").r);
		manager.ApplyPalette(1);
		// Palette B's TEXT alpha of 128 reaches a material that was added by hand after loading.
		Assert.Equal(128, text.color.Alpha());
		manager.LerpToPalette(2);
		Frames(15);
		Assert.InRange(manager.GetColorByName("BACK").b, 0.3f, 0.7f);
		Frames(16);
		// After 15 frames, a quarter of a second, blue is part way from 0 to 1; by 31 frames it
		// has reached 1, so the lerp lasts at most about half a second.
		Assert.Equal(1f, manager.GetColorByName("BACK").b);
		manager.LerpToPalette("A");
		Frames(31);
		Assert.Equal(0, manager.CurrentPaletteIndex);
		manager.SwitchToRandomPalette(false);
		// Starting from palette 0, the random switch must land on a different palette.
		Assert.NotEqual(0, manager.CurrentPaletteIndex);
		manager.AddNew();
		Assert.Equal("Palette_3", manager.CurrentPalette.Name);
		// A new palette is named after its index and gives magenta for each colour until one is
		// set.
		Assert.Equal(Color.magenta, manager.GetColorByName("BACK"));
		manager.CurrentPalette.SetColor("TEXT", new Color(0f, 0f, 1f, 0.2f));
		manager.AddNew();
		manager.Delete(4);
		// The second new palette, index 4, is deleted, so four palettes remain to be saved.
		Assert.Equal(4, manager.GetPaletteNames().Length);
		manager.Save();
		Engine.Clear();
		Assert.Equal(new[] { "A", "B", "C", "Palette_3" }, Palettes(null).GetPaletteNames());
		// A freshly loaded manager starts on palette A, whose red BACK has no green.
		Assert.Equal(0f, Palettes(null).GetColorByName("BACK").g);
		manager = Palettes(null);
		manager.ApplyPalette(3);
		// An alpha of 0.2 is stored as 51 out of 255, so it reads back as 51/255.
		Assert.Equal(new Color(0f, 0f, 1f, 51f / 255f), manager.GetColorByName("TEXT"));
	}

	[Fact]
	public void L15_PaletteDependRecoloursItsImageUntilDisabled()
	{
		MaterialsManager manager = Palettes(PALETTES);
		GameObject go = Inactive("image");
		Image image = go.AddComponent<Image>();
		go.AddComponent<PaletteDepend>().NameFromPalette = "BACK";
		go.SetActive(true);
		Frames(1);
		Assert.Equal(1f, image.color.r);
		manager.ApplyPalette(1);
		Assert.Equal(1f, image.color.g);
		go.SetActive(false);
		manager.ApplyPalette(2);
		// A disabled PaletteDepend must keep palette B's colour when palette C is applied.
		Assert.Equal(1f, image.color.g);
		// An object with no Image must accept a PaletteDepend without throwing, which is all this
		// line checks.
		new GameObject("bare").AddComponent<PaletteDepend>().NameFromPalette = "BACK";
	}

	[Fact]
	public void L16_ScrollContainerFollowsTheDragCoastsAndSnapsBack()
	{
		MainCamera();
		GameObject layer = Inactive("layer");
		Scene.Set(layer.AddComponent<ScrollParallaxLayer>(), "parallaxFactor", 0.5f);
		layer.SetActive(true);
		GameObject go = Inactive("scroll");
		ScrollContainerBase container = go.AddComponent<ScrollContainerBase>();
		Scene.Set(container, "bordersRange", 1f);
		go.SetActive(true);
		Frames(1);
		Input.mousePosition = new Vector3(640f, 100f);
		Input.SetMouseButton(0, true);
		Frames(1);
		Assert.True(container.IsTouched);
		Input.mousePosition = new Vector3(640f + 72f, 100f);
		Frames(1);
		// At 72 pixels a unit, as L2 measures for this camera, a 72-pixel drag moves the container
		// by 1 and the 0.5 parallax layer by half of that.
		Assert.Equal(1f, go.transform.position.x, 3);
		Assert.Equal(0.5f, layer.transform.position.x, 3);
		Input.mousePosition = new Vector3(640f + 144f, 100f);
		Frames(1);
		Input.SetMouseButton(0, false);
		Frames(5);
		// Released while moving, the container must coast past 2, into the range 2.1 to 3, within
		// five frames, then settle back to about 2 within 120 frames.
		Assert.InRange(go.transform.position.x, 2.1f, 3f);
		Frames(120);
		Assert.InRange(go.transform.position.x, 1.97f, 2.03f);
		float snapped = go.transform.position.x;
		Input.SetTouches(new Touch { position = new Vector2(640f + 72f, 100f) });
		Frames(1);
		Input.SetTouches(new Touch { position = new Vector2(640f, 100f) });
		Frames(1);
		// A touch drag works like the mouse: 72 pixels to the left moves it one unit left.
		Assert.Equal(snapped - 1f, go.transform.position.x, 3);
		// a snap time shorter than a frame still snaps back
		Scene.Set(container, "bordersSnapTime", 0.01f);
		Input.SetTouches(new Touch { position = new Vector2(640f + 216f, 100f) });
		Frames(1);
		Input.SetTouches();
		Frames(120);
		Assert.InRange(go.transform.position.x, 1.97f, 2.03f);
	}

	[Fact]
	public void L17_ChildContainerFocusesTheChildNearestTheCentre()
	{
		GameObject go = Inactive("list");
		for (int i = 0; i < 3; i++)
			Inactive("child " + i, go.transform).SetActive(true);
		ScrollChildContainer list = go.AddComponent<ScrollChildContainer>();
		list.ChildStep = 2f;
		list.ScaleFactor = 2f;
		MainCamera();
		go.SetActive(true);
		Frames(3);
		Assert.Equal(0, list.FocusedChild);
		Transform second = go.transform.GetChild(1), third = go.transform.GetChild(2);
		Assert.Equal(2f, second.localPosition.x, 3);
		Assert.Equal(2f, go.transform.GetChild(0).localScale.x, 3);
		// The focused child is scaled by ScaleFactor and sits 0.2 toward the camera: z −0.2 at
		// first, and 0.8 once the container is at z 1.
		Assert.Equal(-0.2f, go.transform.GetChild(0).position.z, 3);
		go.transform.position = new Vector3(0f, 1f, 1f);
		list.OpenOnPos(2, 10f);
		Frames(2);
		Assert.Equal(2, list.FocusedChild);
		Assert.Equal(0f, third.position.x, 3);
		Assert.Equal(1f, third.position.y, 3);
		Assert.Equal(0.8f, third.position.z, 3);
		// With the third child focused at x 0, the second sits one ChildStep of 2 to its left.
		Assert.Equal(-2f, second.position.x, 3);
		list.HideList(6f, 0.5f);
		Frames(35);
		Assert.True(second.position.x < -3f);
		// HideList must slide the other children away within 35 frames, while the focused one
		// stays at x 0.
		Assert.Equal(0f, third.position.x, 3);
		ScrollChild lone = Inactive("lone").AddComponent<ScrollChild>();
		lone.Init(2, 1.5f, 1f, 0.1f);
		// A ScrollChild with no container must still place itself, here at local x 3.
		Assert.Equal(3f, lone.transform.localPosition.x);
	}

	[Fact]
	public void L18_TweenWaitsItsDelayEasesAndCompletesOnTheNextUpdate()
	{
		var tween = new Tween(true);
		int completed = 0;
		tween.Start(0f, 10f, 1f, EaseType.ExpoOut, 0.5f, () => completed++);
		Frames(20);
		// Inside the 0.5-second delay, Update returns 0 and the value stays at the start.
		Assert.Equal(0f, tween.Update());
		Assert.Equal(0f, tween.currentValue);
		Frames(40);
		tween.Update();
		// Sixty frames in all is half a second past the delay, and an exponential ease-out is
		// already between 9 and 9.99 of the way to 10 by then.
		Assert.InRange(tween.currentValue, 9f, 9.99f);
		Frames(31);
		tween.Update();
		Assert.Equal(10f, tween.currentValue);
		// The value reaches 10 first, and the callback fires only on the following Update.
		Assert.Equal(0, completed);
		Frames(1);
		tween.Update();
		Assert.Equal(1, completed);
		Assert.False(tween.playing);

		tween.Start(0f, 10f, 1f, EaseTypes.EaseInQuad);
		Frames(30);
		tween.Update();
		Tween.PauseAll();
		Frames(30);
		// Update returns 0 while paused.
		Assert.Equal(0f, tween.Update());
		Tween.ContinueAll();
		tween.Update();
		// Only the 30 frames before the pause count, half the duration, and ease-in-quad gives
		// 0.5² × 10 = 2.5.
		Assert.Equal(2.5f, tween.currentValue, 1);
		tween.Stop();
		Assert.False(tween.playing);
	}

	[Fact]
	public void L19_ScreenShowsAndHidesItsElements()
	{
		GameObject go = Inactive("screen");
		UIScreenBase screen = go.AddComponent<UIScreenBase>();
		GameObject child = Inactive("panel", go.transform);
		child.AddComponent<UIElement>();
		child.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 1f);
		child.SetActive(true);
		go.SetActive(true);
		RectTransform panel = child.GetComponent<RectTransform>();
		screen.Show(false);
		Assert.True(screen.IsActive);
		Assert.Equal(0f, panel.anchoredPosition.x);
		screen.Hide(false);
		// The panel spans half of the 1280-pixel width, and hiding moves it left to −640.
		Assert.Equal(-640f, panel.anchoredPosition.x);
		screen.AnimationTime = 0.5f;
		screen.Switch(true);
		Frames(15);
		screen.UpdateScreen();
		// The panel moves only inside UpdateScreen: a call after 15 frames still finds it at −640,
		// and it reaches 0 only after two later calls, 32 frames on.
		Assert.Equal(-640f, panel.anchoredPosition.x);
		Frames(31);
		screen.UpdateScreen();
		Frames(1);
		screen.UpdateScreen();
		Assert.Equal(0f, panel.anchoredPosition.x, 3);
		screen.Switch(false);
		for (int i = 0; i < 17; i++)
		{
			Frames(1);
			screen.UpdateScreen();
		}
		// Within 17 frames of updates the hide must be complete, with the screen inactive and its
		// object switched off.
		Assert.Equal(-640f, panel.anchoredPosition.x, 3);
		Assert.False(screen.IsActive);
		Assert.False(go.activeSelf);
		// shown again while an animated hide runs
		screen.Switch(true, false);
		screen.Switch(false);
		Frames(5);
		screen.UpdateScreen();
		screen.Switch(true, false);
		for (int i = 0; i < 20; i++)
		{
			Frames(1);
			screen.UpdateScreen();
		}
		Assert.True(go.activeSelf);
		// The immediate show must win over the animated hide already running, leaving the object
		// on and the panel at 0.
		Assert.Equal(0f, panel.anchoredPosition.x, 3);
	}

	[Fact]
	public void L20_TextManagerSizesItsTextsFromTheirScreenShare()
	{
		GameObject go = Inactive("texts");
		UITextManager manager = go.AddComponent<UITextManager>();
		Font font = new Font();
		Scene.Set(manager, "staticFont", font);
		Scene.Set(manager, "bottomAlign", true);
		GameObject child = Inactive("label", go.transform);
		Text text = child.AddComponent<Text>();
		child.AddComponent<UIText>();
		child.GetComponent<RectTransform>().anchorMin = new Vector2(0f, 0.5f);
		child.SetActive(true);
		go.SetActive(true);
		Frames(1);
		Assert.Equal(228, text.fontSize);
		Assert.Same(font, text.font);
		// The staticFont is given to the text, and bottomAlign moves it down to −233.5.
		Assert.Equal(-233.5f, child.GetComponent<RectTransform>().anchoredPosition.y);
		Scene.Set(manager, "fontFactor", 0.5f);
		Frames(1);
		// With fontFactor 0.5 the size must be 180, which is 0.5 of 360, half the 720-pixel screen
		// height.
		Assert.Equal(180, text.fontSize);
	}
}
