// Stand-in for the Unity engine: objects, components, the hierarchy and the script attributes.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        internal readonly int id = ++lastId;
        internal bool destroyed;
        string objectName = string.Empty;

        public string name { get { return GetName(); } set { SetName(value); } }
        public HideFlags hideFlags { get; set; }

        internal virtual string GetName() { return objectName; }
        internal virtual void SetName(string value) { objectName = value; }

        /// <summary>A destroyed object equals null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return id; }

        public static T Instantiate<T>(T original) where T : Object { return Engine.Clone(original); }
        public static void Destroy(Object obj) { Engine.Destroy(obj, false); }
        public static void DestroyImmediate(Object obj) { Engine.Destroy(obj, true); }
        /// <summary>
        /// Does nothing in this stub. Unity keeps the object alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) { }

        /// <summary>Components of type T on active objects.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            // Only components are gathered, so asking for GameObject finds nothing here. Unity
            // would return the active game objects.
            foreach (GameObject go in Engine.objects)
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components)
                    if (c is T t)
                        found.Add(t);
            }
            return found.ToArray();
        }
    }

    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1 }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            tag = "Untagged";
            // Every object gets a RectTransform here. In Unity a new GameObject gets a plain
            // Transform.
            transform = new RectTransform();
            transform.Attach(this);
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        public string tag { get; set; }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == active || destroyed)
                return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy)
                Engine.ActiveChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes<RequireComponent>(true))
                foreach (Type needed in require.types)
                    if (GetComponent(needed) is null)
                        AddComponent(needed);

            var component = (Component)Activator.CreateInstance(type, true);
            component.Attach(this);
            components.Add(component);
            if (activeInHierarchy)
                Engine.Activate(component);
            return component;
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed)
                    return c;
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
    }

    public class Component : Object
    {
        GameObject owner;

        internal void Attach(GameObject go) { owner = go; }

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }

        internal override string GetName() { return owner.name; }
        internal override void SetName(string value) { owner.name = value; }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; !(t is null); t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null && t.gameObject.activeInHierarchy)
                    return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(transform, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy)
                return;
            foreach (Component c in t.gameObject.components)
                if (c is T item)
                    found.Add(item);
            for (int i = 0; i < t.childCount; i++)
                Collect(t.GetChild(i), includeInactive, found);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                if (gameObject.activeInHierarchy)
                {
                    if (value)
                        Engine.Activate(this);
                    else
                        Engine.Deactivate(this);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enableSent, started, startQueued;

        /// <summary>
        /// Returns nothing here. Unity returns a Coroutine handle that StopCoroutine can take.
        /// </summary>
        public void StartCoroutine(System.Collections.IEnumerator routine) { Engine.StartCoroutine(this, routine); }
    }

    /// <summary>Local position, rotation and scale; world values are composed through the parents.</summary>
    public class Transform : Component
    {
        [SerializeField] Vector3 m_LocalPosition;
        [SerializeField] Vector3 m_LocalEulerAngles;
        [SerializeField] System.Numerics.Quaternion m_LocalRotation = System.Numerics.Quaternion.Identity;
        [SerializeField] Vector3 m_LocalScale = Vector3.one;
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();

        public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        public Vector3 localEulerAngles
        {
            // Gives the last value set through this property, or zero after eulerAngles was set
            // under a parent. SetParent changes the rotation but not this value. Unity derives it
            // from the current local rotation.
            get { return m_LocalEulerAngles; }
            set { m_LocalEulerAngles = value; m_LocalRotation = Rotation(value); }
        }

        public Vector3 position
        {
            get { return Vector3.From(World.Translation); }
            set
            {
                if (parentTransform is null)
                {
                    m_LocalPosition = value;
                    return;
                }
                System.Numerics.Matrix4x4.Invert(parentTransform.World, out var inverse);
                m_LocalPosition = Vector3.From(System.Numerics.Vector3.Transform(value.N, inverse));
            }
        }

        public Vector3 eulerAngles
        {
            // Write-only in this stub. In Unity eulerAngles can also be read.
            set
            {
                var world = Rotation(value);
                m_LocalRotation = parentTransform is null ? world
                    : System.Numerics.Quaternion.Inverse(parentTransform.WorldRotation) * world;
                m_LocalEulerAngles = parentTransform is null ? value : Vector3.zero;
            }
        }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        internal void Detach()
        {
            if (!(parentTransform is null))
                parentTransform.children.Remove(this);
            parentTransform = null;
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var world = World;
            bool wasActive = gameObject.activeInHierarchy;
            if (!(parentTransform is null))
                parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (!(newParent is null))
                newParent.children.Add(this);
            if (worldPositionStays)
            {
                var local = world;
                if (!(newParent is null))
                {
                    System.Numerics.Matrix4x4.Invert(newParent.World, out var inverse);
                    local = world * inverse;
                }
                System.Numerics.Matrix4x4.Decompose(local, out var scale, out var rotation, out var translation);
                m_LocalPosition = Vector3.From(translation);
                m_LocalRotation = rotation;
                m_LocalScale = Vector3.From(scale);
            }
            if (wasActive != gameObject.activeInHierarchy)
                Engine.ActiveChanged(gameObject, !wasActive);
        }

        static System.Numerics.Quaternion Rotation(Vector3 euler)
        {
            return System.Numerics.Quaternion.CreateFromYawPitchRoll(euler.y * Mathf.Deg2Rad, euler.x * Mathf.Deg2Rad, euler.z * Mathf.Deg2Rad);
        }

        System.Numerics.Quaternion WorldRotation
        {
            get { return parentTransform is null ? m_LocalRotation : parentTransform.WorldRotation * m_LocalRotation; }
        }

        internal System.Numerics.Matrix4x4 World
        {
            get
            {
                var local = System.Numerics.Matrix4x4.CreateScale(m_LocalScale.N)
                    * System.Numerics.Matrix4x4.CreateFromQuaternion(m_LocalRotation)
                    * System.Numerics.Matrix4x4.CreateTranslation(m_LocalPosition.N);
                return parentTransform is null ? local : local * parentTransform.World;
            }
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        [SerializeField] Vector2 m_AnchorMin, m_AnchorMax = new Vector2(1f, 1f), m_AnchoredPosition, m_SizeDelta;

        public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
        public Vector2 anchoredPosition { get { return m_AnchoredPosition; } set { m_AnchoredPosition = value; } }

        /// <summary>The size beyond the anchors' span: a parent-sized rect for full-screen anchors.</summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            // The screen size serves as the parent size here. Unity measures against the parent
            // RectTransform's rect, so the two agree only for a screen-sized parent. Example:
            // anchors 0 to 1, screen 800 wide, size 200 gives sizeDelta.x = -600.
            float parentSize = axis == Axis.Horizontal ? Screen.width : Screen.height;
            if (axis == Axis.Horizontal)
                m_SizeDelta.x = size - (m_AnchorMax.x - m_AnchorMin.x) * parentSize;
            else
                m_SizeDelta.y = size - (m_AnchorMax.y - m_AnchorMin.y) * parentSize;
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// min and max are discarded here. Unity's RangeAttribute keeps them as fields for the
        /// Inspector's slider.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type[] types;

        public RequireComponent(Type type) { types = new[] { type }; }
        public RequireComponent(Type type, Type type2) { types = new[] { type, type2 }; }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
