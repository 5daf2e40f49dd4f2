// Stand-in for the Unity engine: camera, renderers, meshes, sound, animation and 2D trigger shapes.
// Nothing is drawn or played; each keeps the values the scripts set.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    /// <summary>An orthographic camera looking along +z.</summary>
    public class Camera : Behaviour
    {
        [SerializeField] bool m_Orthographic = true;
        [SerializeField] float m_OrthographicSize = 5f;

        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }

        /// <summary>The enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                    if (camera.enabled && camera.tag == "MainCamera")
                        return camera;
                return null;
            }
        }

        float UnitsPerPixel { get { return 2f * m_OrthographicSize / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (position.x - Screen.width * 0.5f) * UnitsPerPixel,
                               centre.y + (position.y - Screen.height * 0.5f) * UnitsPerPixel,
                               centre.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 centre = transform.position;
            return new Vector3(Screen.width * 0.5f + (position.x - centre.x) / UnitsPerPixel,
                               Screen.height * 0.5f + (position.y - centre.y) / UnitsPerPixel,
                               position.z - centre.z);
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        /// <summary>One shader per name.</summary>
        public static Shader Find(string name)
        {
            if (!shaders.TryGetValue(name, out Shader shader))
                shaders[name] = shader = new Shader { name = name };
            return shader;
        }
    }

    public class Material : Object
    {
        Material() { color = Color.white; }

        public Material(Shader shader) : this() { this.shader = shader; }

        public Shader shader { get; set; }
        public Color color { get; set; }
    }

    public class Sprite : Object { }

    public class Renderer : Component
    {
        [SerializeField] Material m_Material;

        /// <summary>The renderer's own material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (m_Material == null)
                    m_Material = new Material(Shader.Find("Sprites/Default"));
                return m_Material;
            }
            set { m_Material = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class MeshRenderer : Renderer
    {
        public ShadowCastingMode shadowCastingMode { get; set; }
        public bool receiveShadows { get; set; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            uv = new Vector2[0];
            triangles = new int[0];
        }

        public void RecalculateNormals() { }
        public void RecalculateBounds() { }
    }

    public class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;

        public Mesh mesh { get { return m_Mesh; } set { m_Mesh = value; } }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) { bools[name] = value; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        [SerializeField] float m_Volume = 1f;

        public float volume { get { return m_Volume; } set { m_Volume = value; } }

        public void PlayOneShot(AudioClip clip) { }
    }

    public enum FontStyle { Normal }

    public class Font : Object
    {
        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
    }

    /// <summary>
    /// A trigger rectangle of its own size, moved by offset, centred on its object and turned and
    /// scaled with the transform.
    /// </summary>
    public class Collider2D : Behaviour
    {
        [SerializeField] Vector2 m_Size = new Vector2(1f, 1f);
        [SerializeField] Vector2 m_Offset;

        public Vector2 size { get { return m_Size; } set { m_Size = value; } }
        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }

        internal Vector2[] Corners()
        {
            var world = transform.World;
            var corners = new Vector2[4];
            for (int i = 0; i < 4; i++)
            {
                var local = new System.Numerics.Vector3(m_Offset.x + (i == 1 || i == 2 ? 0.5f : -0.5f) * m_Size.x,
                                                        m_Offset.y + (i >= 2 ? 0.5f : -0.5f) * m_Size.y, 0f);
                var p = System.Numerics.Vector3.Transform(local, world);
                corners[i] = new Vector2(p.X, p.Y);
            }
            return corners;
        }

        /// <summary>Separating axes of two convex quads.</summary>
        internal static bool Overlaps(Vector2[] a, Vector2[] b)
        {
            foreach (Vector2[] shape in new[] { a, b })
            {
                for (int i = 0; i < 4; i++)
                {
                    Vector2 edge = shape[(i + 1) % 4] - shape[i];
                    var axis = new Vector2(-edge.y, edge.x);
                    Project(a, axis, out float minA, out float maxA);
                    Project(b, axis, out float minB, out float maxB);
                    if (maxA < minB || maxB < minA)
                        return false;
                }
            }
            return true;
        }

        static void Project(Vector2[] shape, Vector2 axis, out float min, out float max)
        {
            min = float.MaxValue;
            max = float.MinValue;
            foreach (Vector2 p in shape)
            {
                float d = p.x * axis.x + p.y * axis.y;
                if (d < min) min = d;
                if (d > max) max = d;
            }
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        [SerializeField] string m_Text = string.Empty;
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;
        [SerializeField] bool m_BestFit;
        [SerializeField] Color m_Color = Color.white;

        public string text { get { return m_Text; } set { m_Text = value; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public bool resizeTextForBestFit { get { return m_BestFit; } set { m_BestFit = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class Image : Behaviour
    {
        [SerializeField] Color m_Color = Color.white;

        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class Button : Behaviour
    {
        [SerializeField] bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
    }
}

namespace UnityEngine.Analytics
{
    /// <summary>No analytics service here: each event is written out as one line.</summary>
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var parts = new List<string>();
            foreach (var pair in eventData)
                parts.Add(pair.Key + "=" + pair.Value);
            System.Console.WriteLine("Analytics " + customEventName + " " + string.Join(" ", parts));
        }
    }
}
