using UnityEngine;
using UnityEngine.Rendering;
using System.Collections.Generic;

namespace ElriNex.Geometry
{
    /// <summary>
    /// Builds a ring of `count` separate quads ("dots") with gaps between them. In edit mode the
    /// mesh is rebuilt every frame.
    /// </summary>
    [RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
    [ExecuteInEditMode]
    public class DottedCircle : MonoBehaviour
    {
        MeshRenderer meshRenderer;
        Mesh mesh;

        [SerializeField]
        Material material;

        List<CirclePointPair> circlePoints;

        int pointCount;

        /// <summary>
        /// Stays false until the first successful redraw. In play mode, redrawing then stops unless
        /// redrawEveryFrame is set.
        /// </summary>
        bool drawed = false;

        [SerializeField]
        [Range(0.1f, 100f)]
        float radius = 1f;
        [SerializeField]
        [Range(0, 1)]
        float dotProportion = 0.5f;
        [SerializeField]
        [Range(6, 100)]
        int count = 6;
        [SerializeField]
        [Range(0f, 1f)]
        float thickness = 0.1f;

        [SerializeField]
        bool redrawEveryFrame;

        public float Radius
        {
            get
            {
                return radius;
            }
            set
            {
                // if radius has nice value set, and redraw
                if (value >= 0f)
                {
                    radius = value;
                    RedrawMesh();
                }
            }
        }

        void Start()
        {
            Init();
            // Makes sure the first Update in play mode builds the mesh.
            drawed = false;
        }

        void Update()
        {
            // draw mesh every frame in editor, to see change immediately
            if (redrawEveryFrame || !Application.isPlaying || !drawed)
                RedrawMesh();
        }

        void Init()
        {
            // create new mesh
            GetComponent<MeshFilter>().mesh = mesh = new Mesh();
            mesh.name = "DottedCircle";

            meshRenderer = GetComponent<MeshRenderer>();
            meshRenderer.shadowCastingMode = ShadowCastingMode.Off;
            meshRenderer.receiveShadows = false;
        }

        void OnDestroy()
        {
            // The mesh made in Init belongs to this component alone. DestroyImmediate, as edit
            // mode allows no Destroy.
            if (mesh != null)
                DestroyImmediate(mesh);
        }

        void RedrawMesh()
        {
            // With no material nothing is built and drawed stays false, so Update keeps retrying.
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

            drawed = true;
        }

        void FindCirclePointsPositions()
        {
            // if list not inited, init it
            if (circlePoints == null)
                circlePoints = new List<CirclePointPair>();

            // each "dot" has 2 points - inner and outter points
            pointCount = count * 2;

            // make circle points array good size
            while (circlePoints.Count != pointCount)
            {
                // Which end gets trimmed does not matter, because every entry is recomputed below.
                if (circlePoints.Count > pointCount)
                    circlePoints.RemoveAt(0);
                else
                    circlePoints.Add(new CirclePointPair());
            }

            // find angle (in degrees) between each dot
            float changeFactor = 360f / count;
            float additAngleFactor = changeFactor * dotProportion;
            
            // go through all points, and if is even number - set it with additAngleFactor
            // else use changeFactor. Also use * points number to find angle.
            //
            // points in circle will be placed like:
            // 
            // 1 - 2
            //  \  \
            //   3 - 4
            //    \  \
            //     5 - 6 ....
            //   and etc
            for (int i = 0; i < pointCount; i++)
            {
                // Example: count 6, dotProportion 0.5 gives a 60 degree step and 30 degree dots.
                // Points fall at 0, 30, 60, 90..., so dot k spans 60k to 60k+30.
                float angle = changeFactor * (i / 2) +
                              additAngleFactor * (i % 2);

                circlePoints[i].Cacl(radius, angle, thickness, 1f);
            }
        }

        /// <summary>
        /// First all inner points, then all outer ones, so point i's outer vertex is i +
        /// pointCount. ComposeUV relies on this layout.
        /// </summary>
        Vector3[] ComposeVertices()
        {
            // create vertices list
            List<Vector3> vertices = new List<Vector3>();

            // put inner vertices of each dot
            for (int i = 0; i < pointCount; i++)
                vertices.Add(circlePoints[i].InnerPos);

            // put other vertices of each dot
            for (int i = 0; i < pointCount; i++)
                vertices.Add(circlePoints[i].OuterPos);

            return vertices.ToArray();
        }

        int[] ComposeTriangles()
        {
            List<int> trias = new List<int>();

            for (int i = 0; i < pointCount - 1; i++)
            {
                // A quad starting at an odd i would fill the gap between two dots, so it is
                // skipped. Example, count 6: i=0 gives triangles (1,12,0) and (13,12,1).
                if (i % 2 == 1)
                    continue;

                // first triangle in square
                trias.Add(i + 1);
                trias.Add(i + pointCount);
                trias.Add(i);

                // second triangle in square
                trias.Add(i + pointCount + 1);
                trias.Add(i + pointCount);
                trias.Add(i + 1);
            }

            return trias.ToArray();
        }
    }
}
