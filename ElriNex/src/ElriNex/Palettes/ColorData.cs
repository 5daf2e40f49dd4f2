/*
 * Holds a named colour both as a Unity Color and as a hex string with an integer alpha, which is
 * the pair that JsonData writes and the JSON constructor reads back. The Color setter derives hex
 * and alpha from the new colour through ColorTools, and SetHexAndAlpha rebuilds color from the
 * pair.
 */
using UnityEngine;
using LitJson;

namespace ElriNex.Palettes
{
	public class ColorData
	{
		private string	name;
		private Color	color;
		private string	hexValue	= "FF00FF";
		private int		alpha		= 255;
		
		/// <summary>
		/// Copies the four fields directly, so no ColorTools conversion runs.
		/// </summary>
		public ColorData(ColorData source)
		{
			this.name		= source.name;
			this.hexValue	= source.hexValue;
			this.alpha		= source.alpha;
			this.color		= source.color;
		}
		
		public ColorData(string name = "Color")
		{
			this.name	= name;
			this.Color	= Color.magenta;
		}

		/// <summary>
		/// Expects the "hex" and "alpha" keys, the same layout the JsonData property produces.
		/// </summary>
		public ColorData(string name, JsonData data)
		{
			this.name	= name;
			this.HexValue	= (string)data["hex"];
			this.Alpha		= (int)data["alpha"];
			this.color = ColorTools.ColorFrom(hexValue, alpha);
		}
		
		public ColorData(string name, string hexValue, int alpha)
		{
			this.name	= name;
			this.HexValue	= hexValue;
			this.Alpha		= alpha;
			this.color		= ColorTools.ColorFrom(hexValue, alpha);
		}
		
		public ColorData(string name, Color color)
		{
			this.name	= name;
			this.Color	= color;
		}
		
		public string Name
		{
			get { return name; }
			set { name = value; }
		}
		
		/// <summary>
		/// Setting HexValue or Alpha alone leaves color as it was; SetHexAndAlpha keeps all three
		/// in step.
		/// </summary>
		public string HexValue
		{
			get { return hexValue; }
			set { hexValue = value;	}
		}
		
		public int Alpha
		{
			get { return alpha; }
			set { alpha = value; }
		}
		
		public Color Color
		{
			get { return color; }
			set { 
					color = value;
					// kept in step, so JsonData saves this colour
					hexValue	= ColorTools.HexFromColor(value);
					alpha		= ColorTools.AlphaFromColor(value);
			}
		}

		public JsonData JsonData
		{
			get
			{
				JsonData obj	= new JsonData();
				obj["hex"]		= hexValue;
				obj["alpha"]	= alpha;
				return obj;
			}
		}
		
		public void SetHexAndAlpha(string hexValue, int alpha)
		{
			this.hexValue	= hexValue;
			this.alpha		= alpha;
			this.color		= ColorTools.ColorFrom(hexValue, alpha);
		}
	}
}
