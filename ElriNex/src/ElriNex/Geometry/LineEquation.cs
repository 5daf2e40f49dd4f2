/*
 * Gives the distance from a point to the segment between two points, using the line's a·x + b·y +
 * c = 0 form for the perpendicular part.
 */
using UnityEngine;

namespace ElriNex.Geometry
{
    public class LineEquation
    {
        float a, b, c;
        float distBetween;
        Vector2 start, end;

        public LineEquation(Vector2 start, Vector2 end)
        {
            a = start.y - end.y;
            b = end.x - start.x;
            c = start.x * end.y - start.y * end.x;

            this.start = start;
            this.end = end;

            distBetween = Vector2.Distance(start, end);
        }

        /// <summary>
        /// s2 and e2 are how far along the line the foot of the perpendicular lies from each end;
        /// if both fit within the segment the perpendicular d is returned, otherwise the distance
        /// to the nearer end. Example: segment (0,0)-(2,0) and point (3,1) give d = 1 and s2 = 3
        /// &gt; 2, so it returns e = √2.
        /// </summary>
        public float DistanceTo(Vector2 point)
        {
            float d = MathTools.Abs(a * point.x + b * point.y + c) / Mathf.Sqrt(a * a + b * b);

            float s = Vector2.Distance(start, point), e = Vector2.Distance(end, point);

            float s2 = Mathf.Sqrt(s * s - d * d);
            float e2 = Mathf.Sqrt(e * e - d * d);

            if (s2 <= distBetween && e2 <= distBetween)
                return d;
            else if (s2 > distBetween)
                return e;
            else
                return s;
        }
    }
}
