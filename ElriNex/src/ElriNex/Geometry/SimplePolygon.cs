/*
 * Builds a flat ring mesh shaped as a regular polygon, or an arc of one, around the object's
 * origin, redrawn on every Update in play mode and, through ExecuteInEditMode, in the editor too.
 * RedrawMesh lays out cornersCount + 1 CirclePointPair points, stacks all inner points and then
 * all outer points as vertices, maps UV from the inner half with GeometryTools.ComposeUV and joins
 * neighbouring point pairs with two triangles each. Nothing is drawn until a material is set.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ElriNex.Geometry
{
    [RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
    [ExecuteInEditMode]
    public class SimplePolygon : MonoBehaviour
    {
        MeshRenderer meshRenderer;
        Mesh mesh;

        [SerializeField]
        Material material;

        int count;
        List<CirclePointPair> circlePoints;

        [SerializeField]
        [Range(0.01f, 3f)]
        float radius = 1f;
        [SerializeField]
        [Range(0, 360)]
        int angle = 360;
        [SerializeField]
        [Range(3, 100)]
        int cornersCount = 6;
        [SerializeField]
        [Range(0f, 1f)]
        float thickness = 0.1f;

        public float Radius { get { return radius; } }

        public float CornersCount { get { return cornersCount; } }

        void Start()
        {
            Init();
        }

        void Update()
        {
            RedrawMesh();
        }

        void Init()
        {
            // create new mesh
            GetComponent<MeshFilter>().mesh = mesh = new Mesh();
            mesh.name = "Circle";

            meshRenderer = GetComponent<MeshRenderer>();
            meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            meshRenderer.receiveShadows = false;
        }

        void RedrawMesh()
        {
            if (material == null)
                return;

            // if we didn't have mesh, create new
            if (mesh == null)
                Init();

            FindCirclePointsPositions();

            // clear current mesh
            mesh.Clear();

            // set used material
            meshRenderer.material = material;

            // 1. Set mesh vertices
            mesh.vertices = ComposeVertices();

            // 2. Compose UV mapping for this mesh
            mesh.uv = GeometryTools.ComposeUV(mesh.vertices);

            // 3. Set triangles for mesh
            mesh.triangles = ComposeTriangles();

            // 4. Calculate mesh normals
            mesh.RecalculateNormals();

            // 5. Calculate mesh bounds
            mesh.RecalculateBounds();
        }

        void FindCirclePointsPositions()
        {
            // if list not inited, init it
            if (circlePoints == null)
                circlePoints = new List<CirclePointPair>();

            // One more point than corners, so with angle 360 the last point lands on 360 degrees,
            // the same place as the first, and closes the ring.
            count = cornersCount + 1;

            // make circle points array good size
            while (circlePoints.Count != count)
            {
                // Points are taken off the front, which does no harm because every point is
                // recalculated below.
                if (circlePoints.Count > count)
                    circlePoints.RemoveAt(0);
                else
                    circlePoints.Add(new CirclePointPair());
            }

            // Example: angle 360 and 6 corners give 60 degrees per step and points at 0, 60, ...,
            // 360; a smaller angle leaves an open arc.
            float changeFactor = (float)angle / cornersCount;

            for (int i = 0; i < count; i++)
            {
                circlePoints[i].Cacl(radius, changeFactor * i, thickness, 1f);
            }
        }

        Vector3[] ComposeVertices()
        {
            // create vertices list
            List<Vector3> vertices = new List<Vector3>();

            // put inner vertices of each dot
            for (int i = 0; i < count; i++)
                vertices.Add(circlePoints[i].InnerPos);

            // put other vertices of each dot
            for (int i = 0; i < count; i++)
                vertices.Add(circlePoints[i].OuterPos);

            return vertices.ToArray();
        }

        int[] ComposeTriangles()
        {
            List<int> trias = new List<int>();

            // Inner point i is vertex i and its outer point is vertex i + count, so each step
            // fills the quad between pairs i and i+1; 6 corners give 6 quads and 36 indices.
            for (int i = 0; i < count - 1; i++)
            {
                // first triangle in square
                trias.Add(i + 1);
                trias.Add(i + count);
                trias.Add(i);

                // second triangle in square
                trias.Add(i + count + 1);
                trias.Add(i + count);
                trias.Add(i + 1);
            }

            return trias.ToArray();
        }
    }
}
