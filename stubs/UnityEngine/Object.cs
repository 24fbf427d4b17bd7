// Stand-in for the Unity engine, not the engine: objects, components and the scene that holds them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        public string name;
        internal bool destroyed;
        internal virtual bool Alive { get { return !destroyed; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || !o.Alive; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Destruction happens at once and calls no OnDisable or OnDestroy; Unity delays it until
        /// after the current Update loop and calls those methods.
        /// </summary>
        public static void Destroy(Object o)
        {
            GameObject go = o as GameObject;
            if (go != null)
                foreach (Transform t in go.transform.Tree()) { t.gameObject.destroyed = true; Scene.objects.Remove(t.gameObject); }
            else if (o is Component) { o.destroyed = true; ((Component)o).gameObject.components.Remove((Component)o); }
        }

        /// <summary>
        /// Copies the original's whole object with its children and components, points references
        /// inside the copy at the copy's own parts, activates it and returns the copy of original.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject root = original is Component ? ((Component)original).gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(root, null, map);
            foreach (Component c in map.Values.OfType<Component>().Where(c => !(c is Transform)))
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object v = f.GetValue(c);
                        Object o = v as Object;
                        Array a = v as Array;
                        if (o != null && map.ContainsKey(o)) f.SetValue(c, map[o]);
                        else if (a != null && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
                        {
                            Array b = (Array)a.Clone();
                            for (int i = 0; i < b.Length; i++)
                                if (b.GetValue(i) != null && map.ContainsKey((Object)b.GetValue(i))) b.SetValue(map[(Object)b.GetValue(i)], i);
                            f.SetValue(c, b);
                        }
                    }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            // The root copy is always activated, even when the original is inactive; in Unity a
            // clone keeps the original's active state.
            copy.active = true;
            return map[original];
        }

        static GameObject Copy(GameObject g, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject c = new GameObject(parent == null ? g.name + "(Clone)" : g.name);
            c.tag = g.tag; c.layer = g.layer; c.activeSelf = parent != null && g.activeSelf;
            map[g] = c; map[g.transform] = c.transform;
            c.transform.parent = parent;
            c.transform.localPosition = g.transform.localPosition;
            c.transform.localRotation = g.transform.localRotation;
            foreach (Component k in g.components.Skip(1))
            {
                Component n = k.Copy();
                n.gameObject = c;
                c.components.Add(n);
                map[k] = n;
            }
            foreach (Transform child in g.transform) Copy(child.gameObject, c.transform, map);
            return c;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            Component[] found = Scene.objects.Where(g => g.active).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
            Array a = Array.CreateInstance(type, found.Length);
            Array.Copy(found, a, found.Length);
            return (Object[])a;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool activeSelf = true;
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get { return (Transform)components[0]; } }

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            Scene.objects.Add(this);
        }

        /// <summary>Active when it and all its parents are; becoming active wakes its behaviours.</summary>
        public bool active
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.active); }
            set { activeSelf = value; if (active) foreach (Transform t in transform.Tree()) t.gameObject.Wake(); }
        }

        internal void Wake()
        {
            if (!active) return;
            foreach (Behaviour b in components.OfType<Behaviour>().ToList())
                if (!b.awake) { b.awake = true; Scene.Call(b, "Awake"); if (b.enabled) Scene.Call(b, "OnEnable"); }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            Wake();
            return c;
        }

        public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

        public static GameObject Find(string path)
        {
            string[] names = path.Split('/');
            // The first name must be an active root object here; Unity's Find also matches a lone
            // name anywhere in the hierarchy.
            GameObject g = Scene.objects.FirstOrDefault(o => o.active && o.name == names[0] && o.transform.parent == null);
            for (int i = 1; i < names.Length && g != null; i++)
            {
                Transform t = g.transform.Find(names[i]);
                g = t != null && t.gameObject.active ? t.gameObject : null;
            }
            return g;
        }
        /// <summary>
        /// Any tag string is accepted and gives an empty array, or null from FindGameObjectWithTag;
        /// Unity throws for a tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Scene.objects.Where(o => o.active && o.tag == tag).ToArray(); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

        /// <summary>Calls the method on every behaviour of this object, with value where it takes one.</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            int n = 0;
            foreach (Behaviour b in components.OfType<Behaviour>().ToList()) n += Scene.Call(b, methodName, value);
            if (n == 0 && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal override bool Alive { get { return !destroyed && gameObject.Alive; } }
        internal virtual Component Copy() { return (Component)MemberwiseClone(); }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            // The options argument is ignored and a missing receiver is never reported; Unity
            // reports one under RequireReceiver.
            foreach (Transform t in transform.Tree()) t.gameObject.SendMessage(methodName, null, SendMessageOptions.DontRequireReceiver);
        }
    }

    public class Behaviour : Component
    {
        internal bool awake, started;
        bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            // Setting enabled to false calls no OnDisable here; Unity calls OnDisable when an
            // enabled behaviour is disabled.
            set { bool was = isEnabled; isEnabled = value; if (value && !was && awake && gameObject.active) Scene.Call(this, "OnEnable"); }
        }
        internal override Component Copy() { Behaviour b = (Behaviour)base.Copy(); b.awake = b.started = false; return b; }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine at once up to its first yield; the scene resumes it each frame.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Scene.Coroutine c = new Scene.Coroutine { owner = this, routine = routine };
            if (c.Resume()) Scene.coroutines.Add(c);
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// The stand-in's scene. Step and Clear are for the host, which plays the engine's part.
    /// </summary>
    public static class Scene
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]>();

        internal class Coroutine
        {
            internal MonoBehaviour owner;
            internal IEnumerator routine;
            int frame;
            float until;
            internal bool Ready { get { return frame < Time.frameCount && Time.time >= until; } }
            internal bool Resume()
            {
                if (!routine.MoveNext()) return false;
                frame = Time.frameCount;
                WaitForSeconds w = routine.Current as WaitForSeconds;
                until = w != null ? Time.time + w.seconds : 0;
                return true;
            }
        }

        internal static int Call(Behaviour b, string name, object value = null)
        {
            Type t = b.GetType();
            MethodInfo[] found;
            if (!methods.TryGetValue(t.FullName + "." + name, out found))
                methods[t.FullName + "." + name] = found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1).ToArray();
            foreach (MethodInfo m in found)
                m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value });
            return found.Length;
        }

        static List<Behaviour> Running()
        {
            return objects.Where(g => g.active).SelectMany(g => g.components.OfType<Behaviour>()).ToList();
        }

        /// <summary>One frame: time advances, then Start where due, Update, coroutines and LateUpdate.</summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            foreach (Behaviour b in Running())
                if (b.enabled && b.Alive && !b.started) { b.started = true; Call(b, "Start"); }
            foreach (Behaviour b in Running())
                if (b.enabled && b.Alive) Call(b, "Update");
            foreach (Coroutine c in coroutines.ToList())
                if (!c.owner.Alive) coroutines.Remove(c);
                else if (c.Ready && !c.Resume()) coroutines.Remove(c);
            foreach (Behaviour b in Running())
                if (b.enabled && b.Alive) Call(b, "LateUpdate");
            Input.EndFrame();
        }

        /// <summary>Empties the scene for a new level: no objects, time 0, no input, default gravity.</summary>
        public static void Clear()
        {
            objects.Clear();
            coroutines.Clear();
            Time.time = Time.deltaTime = 0;
            Time.frameCount = 0;
            Input.Clear();
            Physics.gravity = new Vector3(0, -9.81f, 0);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        internal static int frameCount;
    }

    public static class Input
    {
        static readonly Dictionary<string, bool> buttons = new Dictionary<string, bool>(), last = new Dictionary<string, bool>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);

        static bool Held(Dictionary<string, bool> d, string name) { bool b; return d.TryGetValue(name, out b) && b; }
        public static bool GetButton(string buttonName) { return Held(buttons, buttonName); }
        public static bool GetButtonDown(string buttonName) { return Held(buttons, buttonName) && !Held(last, buttonName); }
        public static bool GetButtonUp(string buttonName) { return !Held(buttons, buttonName) && Held(last, buttonName); }
        public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0; }

        /// <summary>For the host: holds or releases a button from the next frame on.</summary>
        public static void SetButton(string buttonName, bool held) { buttons[buttonName] = held; }
        /// <summary>For the host: sets an axis from the next frame on.</summary>
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        internal static void EndFrame() { last.Clear(); foreach (var b in buttons) last[b.Key] = b.Value; }
        internal static void Clear() { buttons.Clear(); last.Clear(); axes.Clear(); }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed here; Unity reports the real size of the window.
        /// </summary>
        public const int width = 800, height = 600;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        /// <summary>
        /// Both draw nothing here; Unity shows these lines in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public static class Gizmos
    {
        /// <summary>
        /// Draws nothing here; Unity draws the gizmo line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
