using System;
using System.Reflection;
using UnityEngine;
using ElriNex;
using ElriNex.AI;
using ElriNex.Geometry;
using ElriNex.Palettes;

/// <summary>
/// A path on a small grid, a dotted circle's mesh, the shipped palettes switched, and a JSON
/// string formatted, each printed as the library returns it. Run from the repo root.
/// </summary>
public static class Program
{
	public static void Main()
	{
		// 0 is blocked: the wall in column 1 leaves a way round through the last row.
		int[,] grid =
		{
			{ 1, 1, 1 },
			{ 0, 0, 1 },
			{ 1, 1, 1 }
		};
		var directions = PathFinder.GetDirections(grid, new PathCell(0, 0), new PathCell(2, 0));
		Console.WriteLine("Path from (0,0) to (2,0): " + string.Join(", ", directions));

		var circleObject = new GameObject("Dotted circle");
		DottedCircle circle = circleObject.AddComponent<DottedCircle>();
		typeof(DottedCircle).GetField("material", BindingFlags.Instance | BindingFlags.NonPublic)
			.SetValue(circle, new Material(Shader.Find("Sprites/Default")));
		Engine.Frame(1f / 60f);
		Mesh mesh = circleObject.GetComponent<MeshFilter>().mesh;
		Console.WriteLine("Dotted circle: " + mesh.vertices.Length + " vertices, " + mesh.triangles.Length / 3 + " triangles");

		string[] colorNames = { "ELDOOD", "PLATFORM", "BARRIER", "COIN", "CIRCLE", "TRAIL", "TEXT", "BACK", "UI_IMAGE" };
		MaterialsManager palettes = new GameObject("Materials manager").AddComponent<MaterialsManager>();
		palettes.Init(colorNames);
		Console.WriteLine("Palettes: " + string.Join(", ", palettes.GetPaletteNames()) + "; current " + palettes.CurrentPalette.Name
			+ ", BACK " + ColorTools.HexFromColor(palettes.GetColorByName("BACK")));
		palettes.LerpToPalette("Night");
		for (int i = 0; i < 60; i++)
			Engine.Frame(1f / 60f);
		Console.WriteLine("After LerpToPalette(\"Night\"): current " + palettes.CurrentPalette.Name
			+ ", BACK " + ColorTools.HexFromColor(palettes.GetColorByName("BACK")));

		Console.WriteLine("JsonFormatter.Format:");
		Console.WriteLine(JsonFormatter.Format("{\"name\":\"Day\",\"sizes\":[1,2,3],\"back\":{\"hex\":\"F5F5F5\",\"alpha\":255}}"));
	}
}
