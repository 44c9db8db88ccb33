// Stand-in for the Unity engine, which this machine lacks: the core objects, scene hierarchy, frame
// loop, input, storage and resources that the scripts in src/ use, plus the few members a host needs
// to drive them (Engine.Frame, Resources.Register, settable Screen, Input and persistentDataPath).
// Nothing is rendered.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        internal virtual bool IsDestroyed { get { return destroyed; } }

        // Copies the object with its children and components, named as Unity names a copy.
        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = original.Copy();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        /// <summary>
        /// Removal happens at once, from the hierarchy and the roots. Unity defers destruction
        /// until after the current Update loop, so there the object survives to the end of the
        /// frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go is not null)
            {
                go.transform.parent = null;
                GameObject.roots.Remove(go);
            }
            obj.destroyed = true;
        }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.IsDestroyed;
            bool bNull = ReferenceEquals(b, null) || b.IsDestroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public sealed class GameObject : Object
    {
        // Top-level objects of the loaded scene; assets taken by Resources.Register are not among them.
        internal static readonly List<GameObject> roots = new List<GameObject>();
        private readonly List<Component> components = new List<Component>();
        private bool active = true;

        public Transform transform { get; private set; }
        public bool activeSelf { get { return active; } }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            transform.gameObject = this;
            roots.Add(this);
            foreach (Type type in components)
            {
                if (type != typeof(RectTransform)) AddComponent(type);
            }
        }

        internal override bool IsDestroyed
        {
            get { return destroyed || (transform.parent is not null && transform.parent.gameObject.IsDestroyed); }
        }

        // Active objects of the scene, each before its children.
        internal static List<GameObject> SceneObjects()
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject root in roots.ToArray()) root.Collect(found);
            return found;
        }

        private void Collect(List<GameObject> found)
        {
            if (!active) return;
            found.Add(this);
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Collect(found);
        }

        public static GameObject Find(string name)
        {
            return SceneObjects().FirstOrDefault(go => go.name == name);
        }

        public void SetActive(bool value) { active = value; }

        public Component AddComponent(Type type)
        {
            // Awake and OnEnable are never called, and the engine runs only Start and Update.
            // Unity calls Awake as soon as a script is added to an active object.
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public T GetComponent<T>() { return GetComponents<T>().FirstOrDefault(); }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>(GetComponents<T>());
            foreach (Transform child in transform.children) found.AddRange(child.gameObject.GetComponentsInChildren<T>());
            return found.ToArray();
        }

        // Calls the method, private ones too, on every script of this object, as an animation
        // event, a physics message or the host's application messages do.
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (MonoBehaviour script in GetComponents<MonoBehaviour>()) received |= script.Call(methodName, value);
            // Unity's SendMessage requires a receiver by default but logs an error instead of
            // throwing.
            if (!received) throw new MissingMethodException("SendMessage " + methodName + " has no receiver on " + name);
        }

        internal GameObject Copy()
        {
            GameObject copy = new GameObject(name);
            copy.active = active;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.localEulerAngles = transform.localEulerAngles;
            foreach (Component component in components) copy.components.Add(component.CopyTo(copy));
            foreach (Transform child in transform.children) child.gameObject.Copy().transform.parent = copy.transform;
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        internal override bool IsDestroyed { get { return destroyed || gameObject.IsDestroyed; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        internal Component CopyTo(GameObject owner)
        {
            // MemberwiseClone copies fields shallowly, so a clone shares any referenced lists and
            // objects with the original. A MonoBehaviour copied after its Start keeps started set,
            // so Start never runs on the copy; Unity runs Start on each new instance.
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(Tuple.Create(this, methodName, Time.time + time));
        }

        internal bool Call(string methodName, object value)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null) return false;
            method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
            return true;
        }
    }

    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 localEulerAngles;

        public Transform parent
        {
            get { return parentTransform; }
            // The local position is kept, so the world position jumps to follow the new parent.
            // Unity's parent setter keeps the world position instead.
            set
            {
                if (parentTransform is not null) parentTransform.children.Remove(this);
                else GameObject.roots.Remove(gameObject);
                parentTransform = value;
                if (value is not null) value.children.Add(this);
                else GameObject.roots.Add(gameObject);
            }
        }

        // The parent's position plus the local one; rotation and scale do not carry to children.
        public Vector3 position
        {
            get { return parent is null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent is null ? value : value - parent.position; }
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public void Translate(Vector3 translation) { localPosition = localPosition + translation; }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    // The player loop a host runs: scene loads, Start, Update and due Invokes, one frame a call.
    public static class Engine
    {
        internal static readonly List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>>();

        public static void Frame(float deltaTime)
        {
            SceneManagement.SceneManager.LoadPending();
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (MonoBehaviour script in Scripts())
            {
                if (!script.started && script.enabled)
                {
                    script.started = true;
                    script.Call("Start", null);
                }
            }
            foreach (MonoBehaviour script in Scripts())
            {
                if (script.started && script.enabled) script.Call("Update", null);
            }
            foreach (var due in invokes.Where(i => i.Item3 <= Time.time).ToList())
            {
                invokes.Remove(due);
                if (due.Item1 != null) due.Item1.Call(due.Item2, null);
            }
        }

        private static List<MonoBehaviour> Scripts()
        {
            return GameObject.SceneObjects().SelectMany(go => go.GetComponents<MonoBehaviour>()).ToList();
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time;
    }

    public static class Screen
    {
        public static int width;
        public static int height;
    }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
    }

    public static class Application
    {
        public static string persistentDataPath;
        public static event Action quitting;

        public static void Quit()
        {
            // Only the quitting event is raised, and the process goes on. Unity's Application.Quit
            // also ends the player.
            if (quitting != null) quitting();
        }
    }

    // Kept in a file under persistentDataPath, written on every change.
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> prefs;
        private static string loadedFrom;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        private static Dictionary<string, string> Prefs()
        {
            if (loadedFrom != FilePath)
            {
                loadedFrom = FilePath;
                prefs = File.Exists(FilePath)
                    ? File.ReadAllLines(FilePath).Select(l => l.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p[1])
                    : new Dictionary<string, string>();
            }
            return prefs;
        }

        private static void Set(string key, string value)
        {
            Prefs()[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value));
        }

        public static bool HasKey(string key) { return Prefs().ContainsKey(key); }
        public static int GetInt(string key) { return HasKey(key) ? int.Parse(prefs[key], CultureInfo.InvariantCulture) : 0; }
        public static float GetFloat(string key) { return HasKey(key) ? float.Parse(prefs[key], CultureInfo.InvariantCulture) : 0; }
        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, value); }
    }

    // Answers from the assets a host registered under their paths, in the order registered.
    public static class Resources
    {
        private static readonly List<KeyValuePair<string, Object>> assets = new List<KeyValuePair<string, Object>>();

        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go) GameObject.roots.Remove(go);
            assets.Add(new KeyValuePair<string, Object>(path, asset));
        }

        public static Object Load(string path)
        {
            return assets.FirstOrDefault(a => a.Key == path).Value;
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string folder = path.TrimEnd('/') + "/";
            return assets.Where(a => a.Key.StartsWith(folder) && systemTypeInstance.IsInstanceOfType(a.Value)).Select(a => a.Value).ToArray();
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 down { get { return new Vector3(0, -1, 0); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 toTarget = target - current;
            float distance = (float)Math.Sqrt(toTarget.x * toTarget.x + toTarget.y * toTarget.y + toTarget.z * toTarget.z);
            return distance <= maxDistanceDelta || distance == 0 ? target : current + toTarget / distance * maxDistanceDelta;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    public struct Rect
    {
        public float width;
        public float height;
        /// <summary>
        /// x and y are dropped here, unlike Unity's Rect, which keeps its position.
        /// </summary>
        public Rect(float x, float y, float width, float height) { this.width = width; this.height = height; }
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        // The upper bound is left out.
        public static int Range(int minInclusive, int maxExclusive) { return random.Next(minInclusive, maxExclusive); }
    }
}
