// Stand-in for the Unity engine (UnityEngine): a GameObject tree and a frame loop, nothing more. Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int s_lastId;
        private readonly int m_id = ++s_lastId;
        private string m_name;
        internal bool destroyed;

        public virtual string name { get => m_name; set => m_name = value; }

        public int GetInstanceID() => m_id;

        public static void DestroyImmediate(Object obj)
        {
            if (obj is null || obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.DestroyTree(true);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the Transform component is not allowed: " + obj.name);
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        // As in Unity: a null reference and a destroyed object both compare equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object obj) => !(obj is null) && !obj.destroyed;

        public override bool Equals(object other) => other is Object obj ? this == obj : other is null && destroyed;

        public override int GetHashCode() => m_id;
        public override string ToString() => name;
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        private bool m_active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            roots.Add(this);
        }

        public Transform transform { get; }

        public GameObject gameObject => this;
        public bool activeSelf => m_active;
        public bool activeInHierarchy => m_active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (destroyed || m_active == value)
            {
                return;
            }
            bool wasVisible = activeInHierarchy;
            m_active = value;
            if (wasVisible != activeInHierarchy && Display.HasGraphic(this))
            {
                Console.WriteLine(activeInHierarchy ? Display.ShowLine(this) : "[hide] " + Display.PathOf(this));
            }
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Unlike Unity, Awake runs here even on an inactive object, and no OnEnable or Start is
        /// ever called.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T), true);
            Attach(component);
            // Awake() runs at once, as the engine does for an added component.
            typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(component, null);
            return component;
        }

        // "A/B/C" walks from the root object named A; a bare name is searched depth-first everywhere.
        public static GameObject Find(string name)
        {
            // Unlike Unity's GameObject.Find, which returns only active objects, both branches
            // here also return inactive ones.
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            if (slash < 0)
            {
                return roots.SelectMany(Display.Tree).FirstOrDefault(go => go.name == path);
            }
            string rootName = path.Substring(0, slash);
            foreach (GameObject root in roots.Where(r => r.name == rootName))
            {
                Transform found = root.transform.Find(path.Substring(slash + 1));
                if (!(found is null))
                {
                    return found.gameObject;
                }
            }
            return null;
        }

        internal void DestroyTree(bool announce)
        {
            if (announce && activeInHierarchy && Display.HasGraphic(this))
            {
                Console.WriteLine("[hide] " + Display.PathOf(this));
            }
            transform.Detach();
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.DestroyTree(false);
            }
            foreach (Component component in components)
            {
                component.destroyed = true;
            }
            components.Clear();
            destroyed = true;
        }

        private void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject?.transform;

        public override string name { get => gameObject?.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform m_parent;

        internal Transform() { }

        public Transform parent { get => m_parent; set => SetParent(value); }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            if (!(newParent is null) && newParent.destroyed)
            {
                newParent = null;
            }
            Detach();
            m_parent = newParent;
            if (newParent is null)
            {
                GameObject.roots.Add(gameObject);
            }
            else
            {
                newParent.children.Add(this);
            }
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string segment in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                current = current.children.FirstOrDefault(child => child.name == segment);
                if (current is null)
                {
                    return null;
                }
            }
            return current;
        }

        internal void Detach()
        {
            if (m_parent is null)
            {
                GameObject.roots.Remove(gameObject);
            }
            else
            {
                m_parent.children.Remove(this);
            }
            m_parent = null;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs the routine at once up to its first yield; EngineLoop steps it once per frame afterwards.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Unity refuses to start a coroutine on an inactive object and logs an error. This
            // stub runs it anyway until its first yield, and EngineLoop drops it on the next
            // frame.
            Coroutine coroutine = new Coroutine(this, routine);
            if (coroutine.Step())
            {
                EngineLoop.coroutines.Add(coroutine);
            }
            return coroutine;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator m_routine;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            m_routine = routine;
        }

        // Every yielded value (null, WaitForEndOfFrame or anything else) waits for the next frame.
        internal bool Step()
        {
            // Unity instead resumes after WaitForEndOfFrame within the same frame and waits for a
            // yielded Coroutine to finish. Here both cost exactly one frame.
            try
            {
                return m_routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class Camera : Behaviour { }

    public class AudioSource : Behaviour { }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public Color(float r, float g, float b) : this(r, g, b, 1f) { }

        public static Color black => new Color(0f, 0f, 0f, 1f);
        public static Color white => new Color(1f, 1f, 1f, 1f);

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Mathf
    {
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
    }

    public enum ScreenOrientation { Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

    public static class Screen
    {
        /// <summary>
        /// These are settable here with 1920 by 1080 defaults. In Unity, width and height are
        /// read-only and report the real display.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static Resolution currentResolution { get; set; } = new Resolution { width = 1920, height = 1080 };
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
    }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

    public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            // This only prints the path and returns at once. On a device, Unity plays the movie
            // full screen and the app waits until it ends.
            Console.WriteLine("[movie] " + path);
            return true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogFormat(string format, params object[] args) => Console.WriteLine(string.Format(format, args));
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    public static class Resources
    {
        // Looks for <dataPath>/Resources/<path>.<any extension> and returns it as a TextAsset.
        public static Object Load(string path)
        {
            string dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path) ?? "");
            string wanted = Path.GetFileName(path);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string file = Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == wanted);
            if (file == null)
            {
                return null;
            }
            // Any matching file becomes a TextAsset whatever its extension, so a request for a
            // prefab or texture gives a text asset, or null through Load<T>, unlike Unity. When
            // several files share the name, the ordinally first path wins.
            return new TextAsset { name = wanted, text = File.ReadAllText(file) };
        }

        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        private static readonly string s_baseDir = AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string dataPath { get; set; } = s_baseDir;
        // The host is expected to set this; the default only keeps stray writes inside the build output.
        public static string persistentDataPath { get; set; } = s_baseDir + "/persistentData";
        public static bool isMobilePlatform { get; set; }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        // Records of what the player did, for the host and tests to inspect.
        public static string lastOpenedURL { get; set; }
        public static bool hasQuit { get; set; }

        public static string streamingAssetsPath => dataPath + "/StreamingAssets";

        public static void OpenURL(string url)
        {
            lastOpenedURL = url;
            Console.WriteLine("[app] OpenURL " + url);
        }

        // Only records the wish to quit; the process keeps running.
        public static void Quit()
        {
            hasQuit = true;
            Console.WriteLine("[app] Quit");
        }
    }

    // Host API, not a Unity class: the frame loop that drives Update() and coroutines.
    public static class EngineLoop
    {
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<Type, MethodInfo> s_updateMethods = new Dictionary<Type, MethodInfo>();

        // Number of the frame being run (or last run); 0 before the first Frame.
        internal static int frameCount { get; private set; }

        public static void Frame(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Behaviour[] behaviours = GameObject.roots.ToArray().SelectMany(Display.Tree)
                .SelectMany(go => go.components).OfType<Behaviour>().ToArray();
            // Only Update is called. Unity also runs Start before a component's first Update, and
            // FixedUpdate and LateUpdate every frame.
            foreach (Behaviour behaviour in behaviours)
            {
                MethodInfo update = FindUpdate(behaviour.GetType());
                if (update == null || behaviour.destroyed || !behaviour.enabled || !behaviour.gameObject.activeInHierarchy)
                {
                    continue;
                }
                try
                {
                    update.Invoke(behaviour, null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
            }
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                MonoBehaviour owner = coroutine.owner;
                if (owner.destroyed || !owner.gameObject.activeInHierarchy || !coroutine.Step())
                {
                    coroutines.Remove(coroutine);
                }
            }
        }

        // Destroys every object (silently), drops coroutines and rewinds the clock.
        public static void Reset()
        {
            foreach (GameObject root in GameObject.roots.ToArray())
            {
                root.DestroyTree(false);
            }
            coroutines.Clear();
            frameCount = 0;
            Time.time = 0f;
            Time.deltaTime = 0f;
        }

        private static MethodInfo FindUpdate(Type type)
        {
            if (!s_updateMethods.TryGetValue(type, out MethodInfo method))
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; method == null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
                {
                    method = t.GetMethod("Update", flags, null, Type.EmptyTypes, null);
                }
                s_updateMethods[type] = method;
            }
            return method;
        }
    }

    // What a player would see: paths and visible label texts for the [show]/[hide]/[text] prints.
    internal static class Display
    {
        internal static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
            {
                foreach (GameObject descendant in Tree(child.gameObject))
                {
                    yield return descendant;
                }
            }
        }

        internal static string PathOf(GameObject go)
        {
            List<string> names = new List<string>();
            for (Transform t = go.transform; !(t is null); t = t.parent)
            {
                names.Insert(0, t.name);
            }
            return string.Join("/", names);
        }

        internal static bool HasGraphic(GameObject go) => Tree(go).SelectMany(o => o.components).Any(c => c is UI.Graphic);

        internal static string ShowLine(GameObject go)
        {
            IEnumerable<string> texts = Tree(go).SelectMany(o => o.components).OfType<UI.Graphic>()
                .Where(g => g.enabled && g.gameObject.activeInHierarchy)
                .Select(g => g.VisibleText).Where(t => !string.IsNullOrEmpty(t));
            return string.Join(" | ", new[] { "[show] " + PathOf(go) }.Concat(texts));
        }
    }
}
