// Stand-in for the Unity engine: the player loop a host drives, frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The engine's part of the player: script messages, Start order, coroutines, trigger contacts,
    /// Instantiate and Destroy. A host calls Frame once a frame, Quit at the end and Clear to start
    /// a new scene.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public float resumeAt;
            public int frame;
        }

        /// <summary>Runs one frame of deltaTime seconds.</summary>
        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();
            RunPendingStarts();
            Broadcast("FixedUpdate");
            UpdateContacts();
            Broadcast("Update");
            ResumeRoutines();
            GUI.labels.Clear();
            Broadcast("OnGUI");
            // An OnDisable sent here may destroy more objects; they go at the end of this frame too.
            while (pendingDestroy.Count > 0)
            {
                Object obj = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        public static void Quit()
        {
            Broadcast("OnApplicationQuit", true);
        }

        /// <summary>Destroys every object and resets time, input and the screen, for a new scene.</summary>
        public static void Clear()
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent is null)
                    DestroyNow(go, false);
            objects.Clear();
            pendingStart.Clear();
            routines.Clear();
            pendingDestroy.Clear();
            contacts.Clear();
            Time.Reset();
            Input.Reset();
            Screen.width = 1280;
            Screen.height = 720;
        }

        // ---- messages

        static MethodInfo Find(Type type, string message)
        {
            if (messages.TryGetValue((type, message), out MethodInfo found))
                return found;
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == (message.StartsWith("OnTrigger") ? 1 : 0));
            messages[(type, message)] = found;
            return found;
        }

        /// <summary>An exception in a script is logged and the frame goes on, as in Unity.</summary>
        static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            MethodInfo method = Find(mb.GetType(), message);
            if (method == null)
                return;
            try
            {
                method.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        static bool Live(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        static void Broadcast(string message, bool evenUnstarted = false)
        {
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && (mb.started || evenUnstarted) && Live(mb))
                        Send(mb, message);
        }

        static void RunPendingStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                pendingStart.RemoveAll(mb => mb.destroyed);
                foreach (MonoBehaviour mb in pendingStart.ToArray())
                {
                    if (!Live(mb) || mb.started)
                        continue;
                    any = true;
                    mb.started = true;
                    pendingStart.Remove(mb);
                    Send(mb, "Start");
                }
            }
        }

        internal static void Activate(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed || !c.gameObject.activeInHierarchy)
                return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.enableSent && mb.gameObject.activeInHierarchy && !mb.destroyed)
            {
                mb.enableSent = true;
                Send(mb, "OnEnable");
                if (!mb.startQueued)
                {
                    mb.startQueued = true;
                    pendingStart.Add(mb);
                }
            }
        }

        internal static void Deactivate(Component c)
        {
            if (!(c is MonoBehaviour mb))
                return;
            if (mb.enableSent)
            {
                mb.enableSent = false;
                Send(mb, "OnDisable");
            }
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (nowActive)
                    Activate(c);
                else
                {
                    routines.RemoveAll(r => r.owner == c);
                    Deactivate(c);
                }
            }
            Transform tf = go.transform;
            for (int i = 0; i < tf.childCount; i++)
                if (tf.GetChild(i).gameObject.activeSelf)
                    ActiveChanged(tf.GetChild(i).gameObject, nowActive);
        }

        // ---- coroutines

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
        {
            var routine = new Routine { owner = owner, steps = steps };
            if (Step(routine))
                routines.Add(routine);
        }

        static bool Step(Routine routine)
        {
            try
            {
                if (!routine.steps.MoveNext())
                    return false;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return false;
            }
            var wait = routine.steps.Current as WaitForSeconds;
            routine.resumeAt = wait == null ? -1f : Time.time + wait.seconds;
            routine.frame = Time.frameCount;
            return true;
        }

        static void ResumeRoutines()
        {
            foreach (Routine routine in routines.ToArray())
            {
                bool due = routine.resumeAt >= 0f ? Time.time >= routine.resumeAt : Time.frameCount > routine.frame;
                if (due && routines.Contains(routine) && !Step(routine))
                    routines.Remove(routine);
            }
        }

        // ---- trigger contacts

        static void UpdateContacts()
        {
            var colliders = new List<Collider2D>();
            foreach (GameObject go in objects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is Collider2D collider && collider.enabled)
                            colliders.Add(collider);

            Vector2[][] corners = colliders.Select(c => c.Corners()).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if (colliders[i].gameObject != colliders[j].gameObject && Collider2D.Overlaps(corners[i], corners[j]))
                        now.Add(colliders[i].id < colliders[j].id ? (colliders[i], colliders[j]) : (colliders[j], colliders[i]));

            foreach (var pair in now)
                Contact(pair, contacts.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            foreach (var pair in contacts)
                if (!now.Contains(pair))
                    Contact(pair, "OnTriggerExit2D");
            contacts = now;
        }

        static void Contact((Collider2D a, Collider2D b) pair, string message)
        {
            Tell(pair.a, pair.b, message);
            Tell(pair.b, pair.a, message);
        }

        static void Tell(Collider2D to, Collider2D other, string message)
        {
            if (to.destroyed)
                return;
            foreach (Component c in to.gameObject.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                    Send(mb, message, other);
        }

        // ---- Instantiate and Destroy

        internal static T Clone<T>(T original) where T : Object
        {
            GameObject source = original is Component comp ? comp.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";

            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, (Component)pair.Value, map);
            foreach (var pair in map)
                if (pair.Key is Transform from)
                    CopyFields(from, (Component)pair.Value, map);
            copy.transform.position = source.transform.position;

            if (copy.activeInHierarchy)
                ActiveChanged(copy, true);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, hideFlags = source.hideFlags };
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform)
                    continue;
                var component = (Component)Activator.CreateInstance(c.GetType(), true);
                component.Attach(copy);
                copy.components.Add(component);
                map[c] = component;
            }
            if (!(parent is null))
                copy.transform.SetParent(parent, false);
            for (int i = 0; i < source.transform.childCount; i++)
                CopyTree(source.transform.GetChild(i).gameObject, copy.transform, map);
            return copy;
        }

        /// <summary>
        /// Copies the serialized fields (public or [SerializeField]); references into the copied
        /// hierarchy point to the copies.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsDefined(typeof(System.NonSerializedAttribute)) && !field.IsInitOnly;
                    if (serialized)
                        field.SetValue(to, Remap(field.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj)
                return map.TryGetValue(obj, out Object copy) ? copy : obj;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            return value;
        }

        internal static void Destroy(Object obj, bool immediate)
        {
            if (obj is null || obj.destroyed)
                return;
            if (immediate)
                DestroyNow(obj);
            else if (!pendingDestroy.Contains(obj))
                pendingDestroy.Add(obj);
        }

        static void DestroyNow(Object obj, bool messages = true)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                if (messages && go.activeInHierarchy)
                    ActiveChanged(go, false);
                MarkDestroyed(go);
                go.transform.Detach();
            }
            else if (obj is Component c)
            {
                if (messages && c.gameObject.activeInHierarchy)
                    Deactivate(c);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb)
                    routines.RemoveAll(r => r.owner == mb);
            }
            for (int i = 0; i < go.transform.childCount; i++)
                MarkDestroyed(go.transform.GetChild(i).gameObject);
        }
    }
}
