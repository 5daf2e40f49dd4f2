using UnityEngine;
using System.Collections.Generic;
using ElriNex.Geometry;

namespace ElriNex.Geometry
{
    /// <summary>
    /// Keeps one prefab instance per segment between consecutive positions, repositioned every
    /// Update, in edit mode too.
    /// </summary>
    [ExecuteInEditMode]
    public class LinesRenderer : MonoBehaviour
    {
        [SerializeField]
        GameObject linePrefab;

        [SerializeField]
        Vector2[] positions;

        List<Transform> lines;

        bool initialized = false;

        [SerializeField]
        bool cycled = false;

        [SerializeField]
        [Range(0.001f, 1f)]
        float thickness = 1f;

        public bool Cycled
        {
            get
            {
                return cycled;
            }

            set
            {
                cycled = value;
            }
        }

        public void SetPositions(List<Vector3> positions)
        {
            SetPositions(positions.ToArray());
        }

        public void SetPositions(Vector3[] positions)
        {
            int posesNum = positions.Length;
            this.positions = new Vector2[posesNum];

            for (int i = 0; i < posesNum; i++)
            {
                // The conversion drops z. Unlike the Vector2 overload, this path never appends a
                // closing point for cycled lines.
                this.positions[i] = positions[i];
            }
        }

        public void SetPositions(List<Vector2> positions)
        {
            SetPositions(positions.ToArray());
        }

        public void SetPositions(Vector2[] positions)
        {
            // When cycled with 3 or more points, the first point is appended again so the last
            // segment closes the loop. Example: 4 points give 5 positions and 4 lines. Cycled must
            // be set before this call to take effect.
            if (!cycled || positions.Length <= 2)
                this.positions = positions;
            else
            {
                int length = positions.Length;
                if (!cycled || length <= 2)
                {
                    this.positions = positions;
                    return;
                }

                this.positions = new Vector2[length + 1];
                for (int i = 0; i < length; i++)
                    this.positions[i] = positions[i];
                this.positions[length] = positions[0];
            }
        }

        public void Clear()
        {
            // An empty array makes the next Update destroy every line object.
            SetPositions(new Vector2[0]);
        }

        void Update()
        {
            if (!initialized)
                Init();

            // Without a prefab, all existing lines are destroyed every frame.
            if (linePrefab == null)
            {
                ClearAllLines();
                return;
            }

            CreateLines();
            PlaceLines();
        }

        void Init()
        {
            if (initialized)
                return;

            lines = new List<Transform>();
            // Hidden lines already under this transform, kept by the scene while this list was
            // lost (script reload, scene reload), are taken back rather than made again.
            for (int i = 0; i < transform.childCount; i++)
                if (transform.GetChild(i).gameObject.hideFlags == HideFlags.HideInHierarchy)
                    lines.Add(transform.GetChild(i));
            initialized = true;
        }

        void CreateLines()
        {
            int posesNum = positions.Length;

            // if has less then 2 path cells, clear all lines
            if (posesNum < 2)
                ClearAllLines();
            else
            {
                // how many lines needed
                while (posesNum - 1 != lines.Count)
                {
                    // if not enought lines create new
                    if (posesNum - 1 > lines.Count)
                    {
                        Transform nTransform = Instantiate(linePrefab).transform;
                        // Hidden from the hierarchy but still parented, so the lines follow this
                        // transform.
                        nTransform.gameObject.hideFlags = HideFlags.HideInHierarchy;
                        nTransform.SetParent(transform);
                        lines.Add(nTransform);
                    }
                    else // if too much lines, remove first non-needed
                    {
                        // DestroyImmediate is used because Destroy is not allowed in edit mode.
                        // Surplus lines go from the front; the remaining ones are all repositioned
                        // afterwards.
                        DestroyImmediate(lines[0].gameObject);
                        lines.RemoveAt(0);
                    }
                }
            }
        }

        void PlaceLines()
        {
            int posesNum = positions.Length;

            // cant place lines if 1 or 0 positions specified
            if (posesNum < 2)
                return;

            Vector2 position;
            Vector2 offset;

            // z scale stays 1.
            Vector3 scale = new Vector3(0, 0, 1);
            float distOffset;
            float angle;

            // places all lines
            for (int i = 0; i < posesNum - 1; i++)
            {
                // founds offset between 2 path cells
                offset = positions[i + 1] - positions[i];

                // places exatly between 2 cells
                position = positions[i] + offset / 2;

                // founds distance between 2 path cells
                distOffset = Vector2.Distance(positions[i], positions[i + 1]);

                // founds angle along Z axis 
                angle = Mathf.Atan2(offset.y, offset.x) * Mathf.Rad2Deg;

                // setups thickness
                scale.y = thickness;
                // The line sits at the midpoint with x scale equal to the segment length, so the
                // prefab must span one unit along local x, centred on its pivot, for its ends to
                // meet the points.
                scale.x = distOffset;

                // writes position, scale and rotation to line transform
                lines[i].localPosition = position;
                lines[i].localScale = scale;
                // Rotation about z follows the segment. Example: offset (0,2) gives 90 degrees and
                // length 2.
                lines[i].localEulerAngles = Vector3.forward * angle;
            }
        }

        void ClearAllLines()
        {
            // destroy all lines in scene
            foreach (Transform line in lines)
                DestroyImmediate(line.gameObject);

            // clear lines list
            lines.Clear();
        }

        void OnApplicationQuit()
        {
            // Makes the next Update build the lines list again.
            initialized = false;
        }
    }
}
