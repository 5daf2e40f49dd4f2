using System.Globalization;
using UnityEngine;

namespace ElriNex
{
    /// <summary>
    /// Simple tools to work with colors
    /// </summary>
    public static class ColorTools
    {
        /// <summary>
        /// Reads a 0xRRGGBB integer. Bits above 24 are ignored and alpha stays 1. Example: 0xFF8000
        /// gives (1, 128/255 ≈ 0.502, 0).
        /// </summary>
        public static Color ColorFromDec(int color)
        {
            float r = (color & 0xff0000) >> 16;
            float g = (color & 0x00ff00) >> 8;
            float b = (color & 0x0000ff);

            r /= 255;
            g /= 255;
            b /= 255;

            return new Color(r, g, b);
        }

        /// <summary>
        /// Create color from hex string (valid lenght must be form 1 up to 6 characters
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public static Color ColorFromHex(string color)
        {
            // cancel if bad lenght
            if (color.Length < 1 || color.Length > 6)
                return Color.white;

            // parse hex number from string
            int hex = int.Parse(color, NumberStyles.HexNumber);

            // transfer it to dec number and return result
            return ColorFromDec(hex);
        }

        public static Color ColorFrom(string hex, int alpha)
        {
            Color col = ColorFromHex(hex);
            // Maps alpha from 0..255 to 0..1 without clamping.
            col.a = alpha / 255f;
            return col;
        }

        public static int DecFromColor(Color color)
        {
            // turn rgb (0 up to 1) float number into red,green,blue (0 up to 255)
            int r = Mathf.Clamp(Mathf.RoundToInt(255 * color.r), 0, 255);
            int g = Mathf.Clamp(Mathf.RoundToInt(255 * color.g), 0, 255);
            int b = Mathf.Clamp(Mathf.RoundToInt(255 * color.b), 0, 255);

            // Inverse of ColorFromDec. Each channel is rounded and clamped to 0..255 before
            // packing as 0xRRGGBB.
            return b | (g << 8) | (r << 16);
        }

        public static string HexFromColor(Color color)
        {
            // "X" drops leading zeros, so blue gives "FF", which ColorFromHex reads back to the
            // same colour.
            return DecFromColor(color).ToString("X");
        }

        public static int AlphaFromColor(Color color)
        {
            return Mathf.Clamp(Mathf.RoundToInt(color.a * 255), 0, 255);
        }

        public static int Alpha(this Color color)
        {
            return Mathf.Clamp(Mathf.RoundToInt(color.a * 255), 0, 255);
        }
    }
}
