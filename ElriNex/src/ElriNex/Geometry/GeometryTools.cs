using UnityEngine;

namespace ElriNex.Geometry
{
    public class GeometryTools
    {
        public GeometryTools()
        {
        }

        /// <summary>
        /// Expects the first half of the vertices to be inner points and the second half outer
        /// points in the same order. Bounds come from the first half only, and the outer half
        /// copies its UVs. Mapping is planar on x and y.
        /// </summary>
        public static Vector2[] ComposeUV(Vector3[] vertices)
        {
            int vCount = vertices.Length;
            int hVCount = vCount / 2;
            Vector2[] uv = new Vector2[vCount];

            float minx = vertices[0].x;
            float maxx = vertices[0].x;
            float miny = vertices[0].y;
            float maxy = vertices[0].y;

            // find vertex mins and maxes
            for (int i = 0; i < hVCount; i++)
            {
                if (vertices[i].x < minx) minx = vertices[i].x;
                if (vertices[i].x > maxx) maxx = vertices[i].x;
                if (vertices[i].y < miny) miny = vertices[i].y;
                if (vertices[i].y > maxy) maxy = vertices[i].y;
            }

            // find width and height
            float w = maxx - minx;
            float h = maxy - miny;

            // find UV width and height
            float uvw = w >= h ? 1 : (w / h);
            float uvh = w > h ? (h / w) : 1;

            // compose UV for lower part of mesh
            for (int i = 0; i < hVCount; i++)
            {
                float cx = vertices[i].x;
                float cy = vertices[i].y;

                cx -= minx;
                cy -= miny;

                // a side of zero length (all points on one line) keeps its 0
                if (w > 0f) cx /= w;
                if (h > 0f) cy /= h;

                cx *= uvw;
                cy *= uvh;

                uv[i] = new Vector2(cx, cy);
            }

            // copy lower part to upper part of mesh
            for (int i = hVCount; i < vCount; i++)
                uv[i] = new Vector2(uv[i - hVCount].x, uv[i - hVCount].y);

            return uv;
        }
    }
}
