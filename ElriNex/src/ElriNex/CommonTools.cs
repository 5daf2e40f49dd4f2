/*
 * Static extension helpers for Unity objects, arrays and lists: distances between objects and
 * vectors, picking which of two objects lies to one side of a corner, scaling 2D arrays by whole
 * factors, text dumps of arrays, safe list-end operations, activation toggles, random ids and a
 * screen-space scale for the main camera. The methods share no state except the read-only
 * character set used for ids, so they may be called in any order.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Text;

namespace ElriNex
{
    public static class CommonTools
    {
        /// <summary>
        /// Alphabet for GenerateId: the ten digits and the lowercase letters, 36 characters in all,
        /// so every id character is one of these.
        /// </summary>
        static string ID_CHARS = "1234567890qwertyuiopasdfghjklzxcvbnm";

        /// <summary>
        /// Gives distance from object game object origin to another game object origin  
        /// </summary>
        /// <param name="startPoint"></param>
        /// <param name="destPoint"></param>
        /// <returns></returns>
        public static float DistanceTo(this GameObject startPoint, GameObject destPoint)
        {
            return Vector3.Distance(startPoint.transform.position, destPoint.transform.position);
        }

        /// <summary>
        /// Gives distance from transform to another transform
        /// </summary>
        /// <param name="startPoint"></param>
        /// <param name="destPoint"></param>
        /// <returns></returns>
        public static float DistanceTo(this Transform startPoint, Transform destPoint)
        {
            return Vector3.Distance(startPoint.position, destPoint.position);
        }

        public static float DistTo(this Vector2 startPos, Vector2 destPos)
        {
            return Vector2.Distance(startPos, destPos);
        }

        public static float DistTo(this Vector3 startPos, Vector3 destPos)
        {
            return Vector3.Distance(startPos, destPos);
        }

        public static GameObject GetRightFrom(this GameObject corner, GameObject a, GameObject b)
        {
            return GetRightLeftFrom(corner, a, b);
        }

        public static GameObject GetLeftFrom(this GameObject corner, GameObject a, GameObject b)
        {
            return GetRightLeftFrom(corner, a, b, false);
        }

        /// <summary>
        /// Builds vectors from the corner to a and to b and decides by the signed angle
        /// MathTools.AngleBetween returns: a positive angle under 180 or a negative one beyond 180
        /// counts as a being on the right, and GetLeftFrom returns the other object of the same
        /// test.
        /// </summary>
        static GameObject GetRightLeftFrom(this GameObject corner, GameObject a, GameObject b, bool right = true)
        {
            Vector3 vecA = a.transform.position - corner.transform.position;
            Vector3 vecB = b.transform.position - corner.transform.position;

            float angle = MathTools.AngleBetween(vecA, vecB);

            if ((angle > 0 && Mathf.Abs(angle) < 180) || (angle < 0 && Mathf.Abs(angle) > 180))
                return right ? a : b;
            else
                return right ? b : a;
        }

        public static T[,] Resize<T>(this T[,] source, int factor)
        {
            return Resize<T>(source, factor, factor);
        }

        /// <summary>
        /// Scales each dimension by a whole factor, copying every source value into a w by h block;
        /// factors below 1 become 1. Example: a 2×3 array with w=2, h=1 becomes 4×3, and new cell
        /// [3,2] reads source[1,2] because 3/2 is 1 in integer division.
        /// </summary>
        public static T[,] Resize<T>(this T[,] source, int w, int h)
        {
            // get width and height of source array
            int sW = source.GetLength(0);
            int sH = source.GetLength(1);

            // check and fix negative parameters values
            if (w < 1)
                w = 1;

            if (h < 1)
                h = 1;

            // compose new array w & h
            sW *= w;
            sH *= h;

            // create new array width new w and h
            T[,] newSource = new T[sW, sH];

            // go through whole newSource array, and copy all values from
            // from source, decreasing each positions by factor
            for (int x = 0; x < sW; x++)
            {
                for (int y = 0; y < sH; y++)
                {
                    newSource[x, y] = source[x / w, y / h];
                }
            }

            return newSource;
        }

        /// <summary>
        /// An empty array gives {(empty)} and one element gives {value} with no spaces; longer
        /// arrays put ", " between elements inside "{ " and " }", so 1, 2, 3 prints as { 1, 2, 3 }.
        /// </summary>
        public static string ToStr<T>(this T[] array)
        {
            if (array.Length == 0)
                return "{(empty)}";

            if (array.Length == 1)
                return "{" + array[0] + "}";

            int lastIndex = array.Length - 1;
            string result = "{ ";
            for (int i = 0; i < lastIndex; i++)
            {
                result += array[i] + ", ";
            }

            result += array[lastIndex] + " }";

            return result;
        }

        /// <summary>
        /// Writes the size header, then one text line per first index x, with every value followed
        /// by ", ", the last one on the line included.
        /// </summary>
        public static string ToStr<T>(this T[,] array)
        {
            if (array.Length == 0)
                return "{(empty)}";

            int width = array.GetLength(0);
            int height = array.GetLength(1);

            string result = "(" + width + ", " + height + ")\n{\n";
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    result += array[x, y] + ", ";
                }

                result += "\n";
            }

            result += "}";
            return result;
        }

        public static string ToBinString(this int value)
        {
            return System.Convert.ToString(value, 2);
        }

        /// <summary>
        /// Does nothing on an empty list instead of throwing, as RemoveLast does too.
        /// </summary>
        public static void RemoveFirst<T>(this List<T> list)
        {
            if (list.Count > 0)
                list.RemoveAt(0);
        }

        public static void RemoveLast<T>(this List<T> list)
        {
            if (list.Count > 0)
                list.RemoveAt(list.Count - 1);
        }

        /// <summary>
        /// Returns default(T), such as null or 0, for an empty list, so an empty list and a stored
        /// default value look the same to the caller.
        /// </summary>
        public static T LastValue<T>(this List<T> list)
        {
            if (list.Count > 0)
                return list[list.Count - 1];
            else
                return default(T);
        }

        public static void Activate(this MonoBehaviour behaviour)
        {
            behaviour.gameObject.SetActive(true);
        }

        public static void Deactivate(this MonoBehaviour behaviour)
        {
            behaviour.gameObject.SetActive(false);
        }

        public static void Activate(this GameObject gameObject)
        {
            gameObject.SetActive(true);
        }

        public static void Deactivate(this GameObject gameObject)
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Draws each character with Unity's integer Random.Range, whose upper bound is exclusive,
        /// so every index stays inside ID_CHARS; a length of zero or less gives an empty string.
        /// </summary>
        public static string GenerateId(int length)
        {
            var sb = new StringBuilder();
            int max = ID_CHARS.Length;

            while (length-- > 0)
            {
                sb.Append(ID_CHARS[Random.Range(0, max)]);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Projects the world origin and one unit up through Camera.main and returns the difference
        /// in screen y, the pixels one world unit spans vertically at that spot; it needs a camera
        /// tagged as main.
        /// </summary>
        public static float GetPixelsPerUnitForMainCamera()
        {
            float cameraY0 = Camera.main.WorldToScreenPoint(Vector3.zero).y;
            float cameraY1 = Camera.main.WorldToScreenPoint(Vector3.up).y;

            return cameraY1 - cameraY0;
        }
    }
}
