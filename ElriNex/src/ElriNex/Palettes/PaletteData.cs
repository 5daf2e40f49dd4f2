/*
 * Holds a named palette whose color names and ColorData entries are paired by index. A palette is
 * built with a default hex and full alpha for every name, read from a JSON object keyed by those
 * names, or copied from another palette. ToJsonData writes the same shape back. Setters ignore
 * unknown names and out-of-range indices, while getters answer an unknown name, or an index at or
 * past the count, with magenta.
 */
using System;
using UnityEngine;

namespace ElriNex.Palettes {
	public class PaletteData {
		private string paletteName;
		private string[] colorNames;
		private ColorData[] colors;
		private int count;
		public const int ELDOOD = 0;
		public const int PLATFORM = 1;
		public const int BARRIER = 2;
		public const int COIN = 3;
		public const int CIRCLE = 4;
		public const int TRAIL = 5;
		public const int TEXT = 6;
		public const int BACK = 7;
		public const int UI_IMAGE = 8;

		private const int MAX_ALPHA = 255;
		private const string START_HEX = "FF00FF";

		/// <summary>
		/// Shares the source's names array but gets its own ColorData array, filled with new
		/// ColorData objects built from the source's entries.
		/// </summary>
		public PaletteData(PaletteData source) {
			this.colorNames = source.colorNames;
			this.count = source.count;
			this.paletteName = source.paletteName;
			this.colors = new ColorData[this.count];

			for (int i = 0; i < this.count; i++) {
				this.colors[i] = new ColorData(source.colors[i]);
			}
		}

		public PaletteData(string[] colorNames, int index = -1) {
			this.colorNames = colorNames;
			InitNew(index);
		}

		public PaletteData(string[] colorNames, LitJson.JsonData data) {
			if (data == null) {
				InitNew(-1);
				return;
			}
			// A missing "name" key falls back to "Palette". Each color name found as a key is read
			// from its JSON value, and any name that is absent gets the default hex with full
			// alpha, so partial files still load.
			this.paletteName = data.Keys.Contains("name") ? (string)data["name"] : "Palette";
			this.count = colorNames.Length;
			this.colors = new ColorData[this.count];
			this.colorNames = colorNames;
			for (int i = 0; i < this.count; i++) {
				if (data.Keys.Contains(colorNames[i])) {
					this.colors[i] = new ColorData(colorNames[i], data[colorNames[i]]);
				} else {
					this.colors[i] = new ColorData(colorNames[i], START_HEX, MAX_ALPHA);
				}
			}
		}

		/// <summary>
		/// Entries whose color name is empty are left out of the output.
		/// </summary>
		public LitJson.JsonData ToJsonData {
			get {
				LitJson.JsonData jsonData = new LitJson.JsonData();
				jsonData["name"] = this.paletteName;
				count = this.colorNames.Length;
				for (int i = 0; i < this.count; i++) {
					if (this.colorNames[i] == string.Empty) {
						continue;
					}
					jsonData[this.colorNames[i]] = this.colors[i].JsonData;
				}
				return jsonData;
			}
		}

		public string Name {
			get {
				return this.paletteName;
			}
			set {
				this.paletteName = value;
			}
		}

		public string[] ColorNames {
			get {
				return this.colorNames;
			}
		}

		public Color[] Colors {
			get {
				// Each of these three getters builds a new array on every call, so editing the
				// returned array does not change the palette.
				Color[] tempColors = new Color[this.count];

				for (int i = 0; i < this.count; i++) {
					tempColors[i] = this.colors[i].Color;
				}
				return tempColors;
			}
		}

		public string[] Hexes {
			get {
				string[] tempHexes = new string[this.count];

				for (int i = 0; i < this.count; i++) {
					tempHexes[i] = this.colors[i].HexValue;
				}
				return tempHexes;
			}
		}

		public int[] Alphas {
			get {
				int[] tempAlphas = new int[this.count];

				for (int i = 0; i < this.count; i++) {
					tempAlphas[i] = this.colors[i].Alpha;
				}
				return tempAlphas;
			}
		}

		public void SetColor(string colorName, Color color) {
			int index = Array.IndexOf(this.colorNames, colorName);
			if (index < 0) {
				return;
			}
			this.SetColor(index, color);
		}

		public void SetColor(int index, Color color) {
			// Out-of-range indices, including negatives, are ignored without error, as is an
			// unknown name in the overload above.
			if (index < 0 || index >= this.count) {
				return;
			}
			this.colors[index].Color = color;
		}

		public void SetColors(Color[] colors) {
			// Both SetColors overloads expect arrays with at least count entries, in the palette's
			// name order; a shorter array throws.
			for (int i = 0; i < this.count; i++) {
				this.colors[i].Color = colors[i];
			}
		}

		public void SetColors(Color[] colors, string[] hexValues) {
			for (int i = 0; i < this.count; i++) {
				this.colors[i].Color = colors[i];
				this.colors[i].HexValue = hexValues[i];
			}
		}

		public Color GetColor(int index) {
			if (index >= this.count) {
				return Color.magenta;
			}
			return this.colors[index].Color;
		}

		public Color GetColor(string colorName) {
			int index = Array.IndexOf(this.colorNames, colorName);
			if (index == -1) {
				return Color.magenta;
			}
			return this.colors[index].Color;
		}

		private void InitNew(int index) {
			// Index 3 gives "Palette_3", and the default of -1 gives plain "Palette".
			this.paletteName = "Palette" + (index == -1 ? string.Empty :("_" + index));
			this.count = this.colorNames.Length;
			this.colors = new ColorData[this.count];
			for (int i = 0; i < this.count; i++) {
				this.colors[i] = new ColorData(this.colorNames[i], START_HEX, MAX_ALPHA);
			}
		}
	}
}
