// Stand-in for the Unity engine (the player loop and lifecycle, coroutines, Invoke, Time, Screen, Application,
// Debug): EngineHost is the host's side (scenes, frames, input, reset); the rest are Unity's static classes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static string persistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
        public static string resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static bool quitRequested;
        /// <summary>Exceptions thrown by game callbacks and engine errors (bad Invoke name, unknown scene...).</summary>
        public static int errorCount;
        /// <summary>The GUI.Label texts of the last frame's OnGUI, each with the object that drew it.</summary>
        public static readonly List<(GameObject drawer, string text)> guiLabels = new List<(GameObject, string)>();
        /// <summary>The behaviour whose callback ForEachStarted runs, the drawer of a GUI.Label.</summary>
        internal static MonoBehaviour current;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeCall> invokes = new List<InvokeCall>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        internal static double now;
        internal static NetworkReachability reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        static readonly List<(string name, int index, Action build)> scenes = new List<(string, int, Action)>();
        internal static (string name, int index, Action build) activeScene = ("", -1, null);
        static Action pendingLoad;
        static List<MonoBehaviour> building;
        static long invokeSeq;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void RegisterScene(string name, int buildIndex, Action build) { scenes.Add((name, buildIndex, build)); }

        public static void LoadFirstScene() { LoadNow(scenes.Find(s => s.index == 0)); }

        public static void SetKey(KeyCode key, bool down) { Input.Set(key, down); }

        public static void SetMouse(bool down, float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0f);
            Input.Set(KeyCode.Mouse0, down);
        }

        public static void SetInternetReachability(NetworkReachability value) { reachability = value; }

        public static List<GameObject> AllObjects() { return objects.FindAll(g => !g.m_destroyed); }

        public static void Reset()
        {
            foreach (GameObject g in objects)
            {
                g.m_destroyed = true;
                foreach (Component c in g.components) c.m_destroyed = true;
            }
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroys.Clear();
            scenes.Clear(); pendingLoad = null; building = null; activeScene = ("", -1, null);
            now = 0; Time.deltaTime = 0; Time.timeScale = 1; Time.frameCount = 0;
            Input.Reset(); Screen.width = 1080; Screen.height = 1920; guiLabels.Clear();
            Resources.cache.Clear(); PlayerPrefs.data = null;
            reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            quitRequested = false; errorCount = 0;
        }

        /// <summary>
        /// A frame here runs Start, Update, coroutines, Invoke, LateUpdate and OnGUI, then carries
        /// out destroys and a pending scene load; unlike Unity's player loop, it has no
        /// FixedUpdate, physics or rendering step.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            Time.frameCount++;
            Input.BeginFrame();
            // Unity also caps deltaTime at Time.maximumDeltaTime, while this stub scales the
            // host's step however large it is.
            Time.deltaTime = deltaTime * Time.timeScale;
            now += Time.deltaTime;
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (!b.started && b.isOn && !b.m_destroyed)
                {
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
                }
            }
            ForEachStarted("Update");
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && c.frame < Time.frameCount && (c.waitFor != null ? c.waitFor.done : now + 1e-5 >= c.resumeAt)) Step(c);
            RunInvokes();
            ForEachStarted("LateUpdate");
            guiLabels.Clear();
            // OnGUI runs once per frame here, while Unity calls it several times a frame, once per
            // GUI event such as Layout and Repaint, so guiLabels reflects a single pass.
            ForEachStarted("OnGUI");
            DestroyDue();
            if (pendingLoad != null)
            {
                Action load = pendingLoad;
                pendingLoad = null;
                load();
            }
        }

        static void ForEachStarted(string method)
        {
            for (int i = 0; i < behaviours.Count; i++)
                if (behaviours[i].started && behaviours[i].isOn && !behaviours[i].m_destroyed) Call(current = behaviours[i], method);
        }

        // ---- scenes ----

        internal static void RequestLoad(Predicate<(string name, int index, Action build)> match, string what)
        {
            int i = scenes.FindIndex(match);
            if (i < 0) Fail("Scene " + what + " couldn't be loaded because it has not been added to the build settings");
            else pendingLoad = () => LoadNow(scenes[i]);
        }

        /// <summary>Destroys every object not kept by DontDestroyOnLoad, builds the scene, then wakes what it built.</summary>
        static void LoadNow((string name, int index, Action build) scene)
        {
            foreach (GameObject g in objects.ToArray())
                if (!g.m_destroyed && g.transform.m_parent == null && !g.m_keep) DestroyNow(g);
            Purge();
            activeScene = scene;
            List<MonoBehaviour> built = building = new List<MonoBehaviour>();
            try { scene.build(); }
            catch (Exception e) { Fail(e); }
            building = null;
            foreach (MonoBehaviour b in built) Wake(b);
            DestroyDue();
        }

        // ---- lifecycle ----

        internal static void Added(MonoBehaviour b)
        {
            if (building != null) building.Add(b);
            else Wake(b);
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (b.m_destroyed || b.gameObject.m_asset || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.m_enabled && !b.isOn && !b.m_destroyed && b.gameObject.activeInHierarchy)
            {
                b.isOn = true;
                Call(b, "OnEnable");
            }
        }

        static void Sleep(MonoBehaviour b)
        {
            if (!b.isOn) return;
            b.isOn = false;
            Call(b, "OnDisable");
        }

        internal static void EnabledChanged(MonoBehaviour b)
        {
            if (building != null || !b.awoken) return;
            if (b.m_enabled) Wake(b);
            else Sleep(b);
        }

        /// <summary>A GameObject's activeInHierarchy changed: wake or disable its subtree, stopping coroutines when it goes.</summary>
        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (building != null || go.m_asset) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b)
                {
                    if (active) Wake(b);
                    else { Sleep(b); coroutines.FindAll(r => r.owner == b).ForEach(Finish); }
                }
            foreach (Transform child in go.transform.m_children.ToArray())
                if (child.gameObject.m_active) ActiveChanged(child.gameObject, active);
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                methods[(type, name)] = m;
            }
            return m;
        }

        /// <summary>Calls a parameterless method found by name (private included); an exception is printed and the frame goes on.</summary>
        static object Call(MonoBehaviour b, string name)
        {
            MethodInfo m = Method(b.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(b, null); }
            catch (TargetInvocationException e) { Fail(e.InnerException); }
            return null;
        }

        internal static void Fail(object error)
        {
            errorCount++;
            Console.Out.WriteLine("ERROR: " + error);
        }

        // ---- destroy ----

        /// <summary>Carries out the Destroy calls made so far (end of frame, or end of a scene load).</summary>
        static void DestroyDue()
        {
            while (pendingDestroys.Count > 0)
            {
                Object o = pendingDestroys[0];
                pendingDestroys.RemoveAt(0);
                DestroyNow(o);
            }
            Purge();
        }

        static void DestroyNow(Object o)
        {
            if (o.m_destroyed) return;
            if (o is GameObject g)
            {
                g.transform.m_parent?.m_children.RemoveAll(t => (object)t == g.transform);
                Kill(g);
            }
            else if (o is Transform) Fail("Can't destroy Transform component of '" + o.name + "'.");
            else if (o is Component c)
            {
                if (c is MonoBehaviour b) End(b);
                c.gameObject.components.RemoveAll(x => (object)x == c);
                c.m_destroyed = true;
            }
            else o.m_destroyed = true;
        }

        static void Kill(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour b) End(b);
            foreach (Transform child in g.transform.m_children.ToArray()) Kill(child.gameObject);
            g.m_destroyed = true;
            foreach (Component c in g.components) c.m_destroyed = true;
        }

        static void End(MonoBehaviour b)
        {
            Sleep(b);
            if (b.awoken) Call(b, "OnDestroy");
            coroutines.FindAll(r => r.owner == b).ForEach(Finish);
            invokes.RemoveAll(i => (object)i.owner == b);
        }

        static void Purge()
        {
            objects.RemoveAll(g => g.m_destroyed);
            behaviours.RemoveAll(b => b.m_destroyed);
            invokes.RemoveAll(i => i.owner.m_destroyed);
        }

        // ---- instantiate ----

        internal static Object Clone(Object original, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            List<(Component from, Component to)> pairs = new List<(Component, Component)>();
            GameObject root = CloneTree(source, map, pairs);
            foreach (var p in pairs)
            {
                CopyFields(p.from, p.to, map);
                if (p.from is Behaviour b) ((Behaviour)p.to).m_enabled = b.m_enabled;
            }
            root.m_name = source.m_name + "(Clone)";
            root.transform.position = position;
            root.transform.rotation = rotation;
            foreach (var p in pairs)
                if (p.to is MonoBehaviour b) Added(b);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject s, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            GameObject g = new GameObject(s.m_name) { tag = s.tag, m_active = s.m_active };
            map[s] = g;
            foreach (Component c in s.components)
            {
                Component n = c is Transform && !(c is RectTransform) ? g.transform : g.AddRaw(c.GetType());
                map[c] = n;
                if (!(c is Transform)) pairs.Add((c, n));
            }
            g.transform.localPosition = s.transform.localPosition;
            g.transform.localRotation = s.transform.localRotation;
            foreach (Transform child in s.transform.m_children)
            {
                GameObject gc = CloneTree(child.gameObject, map, pairs);
                gc.transform.m_parent = g.transform;
                g.transform.m_children.Add(gc.transform);
            }
            return g;
        }

        /// <summary>Copies the serialized fields; references into the cloned hierarchy (also inside lists and arrays) go to the copies.</summary>
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            Func<object, object> remap = v => v != null && map.TryGetValue(v, out object m) ? m : v;
            foreach (FieldInfo f in JsonUtility.Fields(from.GetType(), false))
            {
                object v = f.GetValue(from);
                if (v is Array a && a.Rank == 1)
                {
                    Array na = (Array)a.Clone();
                    for (int i = 0; i < na.Length; i++) na.SetValue(remap(na.GetValue(i)), i);
                    v = na;
                }
                else if (v is IList l && v.GetType().IsGenericType)
                {
                    IList nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object e in l) nl.Add(remap(e));
                    v = nl;
                }
                // Plain serializable class values, held directly or inside lists and arrays, stay
                // shared between original and clone here, while Unity's Instantiate gives the
                // clone its own copies of them.
                f.SetValue(to, remap(v));
            }
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Fail("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        /// <summary>Runs the coroutine up to its next yield; a yielded IEnumerator runs nested at once.</summary>
        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Fail(e); Finish(c); return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count > 0) continue;
                    Finish(c);
                    foreach (Coroutine parent in coroutines.FindAll(x => x.waitFor == c)) Step(parent);
                    return;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                // Every other yielded value, null included, resumes the coroutine after Update on
                // a later frame, and Unity's other yield instructions get no special timing here.
                c.waitFor = y as Coroutine;
                c.resumeAt = y is WaitForSeconds w ? now + w.seconds : 0;
                c.frame = Time.frameCount;
                return;
            }
        }

        internal static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeatRate)
        {
            invokes.Add(new InvokeCall { owner = owner, method = method, at = now + time, rate = repeatRate, seq = invokeSeq++ });
        }

        static void RunInvokes()
        {
            foreach (InvokeCall i in invokes.Where(i => i.at <= now + 1e-5).OrderBy(i => i.at).ThenBy(i => i.seq).ToList())
            {
                if (!invokes.Contains(i) || i.owner.m_destroyed) continue;
                if (i.rate >= 0) i.at += i.rate;
                else invokes.Remove(i);
                if (Method(i.owner.GetType(), i.method) == null)
                    Fail("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                else Call(i.owner, i.method);
            }
        }
    }

    internal sealed class InvokeCall
    {
        public MonoBehaviour owner;
        public string method;
        public double at;
        public float rate;
        public long seq;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Coroutine waitFor;
        internal double resumeAt;
        internal int frame;
        internal bool done;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get { return (float)EngineHost.now; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        /// <summary>
        /// This is a fixed portrait size that only the host changes, and Reset puts it back; Unity
        /// reports the real screen or window size.
        /// </summary>
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
        /// <summary>
        /// The value is built from the stub's width and height with a fixed 60 Hz, while Unity
        /// reports the display's own mode, which in a window can differ from Screen.width and
        /// height.
        /// </summary>
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
    }

    /// <summary>
    /// Unity's NetworkReachability also has ReachableViaCarrierDataNetwork, which this stub lacks.
    /// </summary>
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string persistentDataPath
        {
            // Here the path is a PersistentData folder under the program's base directory, or
            // whatever the host sets, and it is created on each read; Unity uses a per-platform
            // user data folder.
            get { Directory.CreateDirectory(EngineHost.persistentDataPath); return EngineHost.persistentDataPath; }
        }
        /// <summary>
        /// This returns whatever the host last set, LAN by default, while Unity reports the
        /// device's real network state.
        /// </summary>
        public static NetworkReachability internetReachability { get { return EngineHost.reachability; } }
        /// <summary>
        /// This only sets a flag for the host to read, while Unity shuts the player down and
        /// ignores the call in the Editor.
        /// </summary>
        public static void Quit() { EngineHost.quitRequested = true; }
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go to standard output here, while Unity sends them to the Console window and
        /// the player log, with a stack trace.
        /// </summary>
        public static void Log(object message) { Console.Out.WriteLine(message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { Console.Out.WriteLine("ERROR: " + message); }
    }
}
