/*
 * Computes and keeps two points on one ray from the origin, an inner and an outer one, that bound
 * a band of given thickness around a circle; the mesh builders call Cacl for each position and
 * then read both points.
 */
using UnityEngine;

namespace ElriNex.Geometry
{
    public class CirclePointPair
    {
        Vector2 innerPos, outerPos;
        float cos, sin;
        float innerRadius, outerRadius;

        public CirclePointPair()
        {
            innerPos = new Vector2();
            outerPos = new Vector2();
            cos = sin = 0f;
            innerRadius = outerRadius = 0f;
        }

        public Vector2 InnerPos { get { return innerPos; } }
        public Vector2 OuterPos { get { return outerPos; } }

        /// <summary>
        /// Angle is in degrees. Example: radius 1, thickness 0.2, angle 90 gives inner (0, 0.9) and
        /// outer (0, 1.1); a negative thickness counts as 0, and radii below 0 are held at 0 after
        /// scaling.
        /// </summary>
        public void Cacl(float radius, float angle, float thickness, float scaleFactor = 1f)
        {
            if (thickness < 0)
                thickness = 0;

            innerRadius = radius - thickness / 2;
            outerRadius = radius + thickness / 2;

            innerRadius *= scaleFactor;
            outerRadius *= scaleFactor;

            if (innerRadius < 0f)
                innerRadius = 0f;

            if (outerRadius < 0f)
                outerRadius = 0f;

            cos = Mathf.Cos(angle * Mathf.Deg2Rad);
            sin = Mathf.Sin(angle * Mathf.Deg2Rad);

            innerPos.x = innerRadius * cos;
            innerPos.y = innerRadius * sin;

            outerPos.x = outerRadius * cos;
            outerPos.y = outerRadius * sin;
        }
    }
}
