// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.Events): only the members
// the game scripts call, plus the player loop and input that the example drives as Unity's host would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed Object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return base.Equals(o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static void Destroy(Object o)
        {
            // Only a GameObject may be passed, and it is destroyed at once; Unity also accepts
            // components and waits until the end of the frame.
            GameObject go = (GameObject)o;
            go.transform.SetParent(null, false);
            go.Destroy();
        }

        // Clones the whole hierarchy and points the clone's references at the clone's own objects.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = ((GameObject)(Object)original).Clone(null, map);
            foreach (Component c in map.Values.OfType<Component>())
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object v = f.GetValue(c);
                        if (v is Object o && map.ContainsKey(o)) f.SetValue(c, map[o]);
                        // Every UnityEvent in the clone starts empty, while Unity copies its
                        // persistent listeners; position and rotation are ignored.
                        if (v is Events.UnityEvent) f.SetValue(c, new Events.UnityEvent());
                    }
            foreach (MonoBehaviour b in map.Values.OfType<MonoBehaviour>()) b.Send("Awake");
            return (T)(Object)clone;
        }

        // Active components of type T, in the order they were added.
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Unity does not guarantee this order.
            return Component.all.Where(c => c.gameObject.activeInHierarchy).OfType<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        public readonly Transform transform;
        public bool activeSelf = true;
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = Add(new Transform());
        }

        public GameObject gameObject { get { return this; } }
        public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        /// <summary>
        /// No OnEnable or OnDisable is sent, unlike Unity.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }
        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = Add(new T());
            // Awake runs here even on an inactive object, whereas Unity waits until the object is
            // first active.
            if (c is MonoBehaviour b) b.Send("Awake");
            return c;
        }

        private T Add<T>(T c) where T : Component
        {
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            Component.all.Add(c);
            return c;
        }

        internal GameObject Clone(Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(name) { activeSelf = activeSelf };
            copy.transform.SetParent(parent, false);
            map[this] = copy;
            map[transform] = copy.transform;
            foreach (Component c in components.Where(c => c != transform))
            {
                Component cc = copy.Add(c.Clone());
                if (cc is MonoBehaviour b) b.started = false;
                map[c] = cc;
            }
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Clone(copy.transform, map);
            return copy;
        }

        internal void Destroy()
        {
            destroyed = true;
            foreach (Component c in components) { c.destroyed = true; Component.all.Remove(c); (c as MonoBehaviour)?.Send("OnDestroy"); }
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Destroy();
        }
    }

    public class Component : Object
    {
        internal static readonly List<Component> all = new List<Component>();
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        internal Component Clone() { return (Component)MemberwiseClone(); }
    }

    public class Transform : Component
    {
        public Transform parent;
        public Quaternion rotation;
        internal readonly List<Transform> children = new List<Transform>();

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (parent != null) parent.children.Remove(this);
            parent = p;
            if (p != null) p.children.Add(this);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public static void print(object message) { Debug.Log(message); }

        internal void Send(string message)
        {
            for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (m != null) { m.Invoke(this, null); return; }
            }
        }

        // The host's player loop: Start before a behaviour's first frame, then Update, while it is active.
        public static void RunFrame()
        {
            foreach (MonoBehaviour b in FindObjectsOfType<MonoBehaviour>())
                if (!b.started && b.gameObject.activeInHierarchy) { b.started = true; b.Send("Start"); }
            foreach (MonoBehaviour b in FindObjectsOfType<MonoBehaviour>())
                if (b.started && b.gameObject.activeInHierarchy) b.Send("Update");
        }
    }

    public struct Vector3 { public static Vector3 zero; }
    public struct Quaternion { }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    // Kept in PlayerPrefs.txt in the working directory: Save writes it, the next start reads it back.
    public static class PlayerPrefs
    {
        private const string FILE = "PlayerPrefs.txt";
        private static readonly Dictionary<string, string> prefs = new Dictionary<string, string>();

        static PlayerPrefs()
        {
            if (File.Exists(FILE))
                foreach (string line in File.ReadAllLines(FILE))
                    if (line.Contains('=')) prefs[line.Remove(line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return prefs.ContainsKey(key) && int.TryParse(prefs[key], out value) ? value : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "") { return prefs.ContainsKey(key) ? prefs[key] : defaultValue; }
        public static void SetInt(string key, int value) { prefs[key] = value.ToString(); }
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static void DeleteAll() { prefs.Clear(); }
        public static void Save() { File.WriteAllLines(FILE, prefs.Select(p => p.Key + "=" + p.Value)); }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            // Only a .wav file in a Resources folder beside the program is found, and the clip
            // holds no audio.
            bool found = File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".wav"));
            return found ? new AudioClip { name = path } : null;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null) Debug.LogError("PlayOneShot was called with a null AudioClip.");
            else Debug.Log("AudioSource plays " + clip.name);
        }
    }

    public enum KeyCode { None, J, K, L }

    public static class Input
    {
        // Set by the host for the frame the key goes down.
        public static KeyCode keyDown;
        public static bool GetKeyDown(KeyCode key) { return key == keyDown; }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) { return random.Next(min, max); }
    }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component { public string text = string.Empty; }
    public class InputField : Component { public string text = string.Empty; }
    public class Image : Component { public Color color; }
    public class Button : Component { public Events.UnityEvent onClick = new Events.UnityEvent(); }
}
