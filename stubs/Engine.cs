// Stand-in for Unity's player loop: the frame loop that the example and the tests drive
// (Engine.Step, Engine.Run, Engine.Reset), with Time, Debug, Invoke, coroutines and deferred Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float step = 0.02f;
        internal class Inv { public MonoBehaviour b; public string m; public float at, rate; }
        internal class Routine { public MonoBehaviour b; public IEnumerator e; public object wait; public float until; public int frame; }
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Inv> invokes = new List<Inv>();
        static List<Routine> routines = new List<Routine>();
        internal static List<(Object o, float at)> doomed = new List<(Object, float)>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int frame;

        /// <summary>Empties the scene and sets the clock back to 0.</summary>
        public static void Reset()
        {
            objects.Clear(); invokes.Clear(); routines.Clear(); doomed.Clear();
            Physics.touching.Clear();
            DG.Tweening.Tween.active.Clear();
            frame = 0;
            Time.time = 0;
        }

        /// <summary>Makes the object a prefab: an asset kept out of the scene, whose clones are active.</summary>
        public static GameObject Prefab(GameObject g)
        {
            foreach (var x in g.Tree()) objects.Remove(x);
            g.asset = g.active = true;
            return g;
        }

        public static void Run(float seconds)
        {
            for (int n = (int)Math.Round(seconds / step); n > 0; n--) Step();
        }

        public static void Step()
        {
            frame++;
            Time.time = frame * step;
            // Every frame lasts exactly 0.02 s here, so Time.time is frame × 0.02, unlike Unity,
            // where deltaTime follows the real length of each frame.
            Time.deltaTime = step;
            foreach (var b in Live())
                if (!b.started)
                {
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator e) Start(b, e);
                }
            foreach (var b in Live()) if (b.started) Call(b, "Update");
            foreach (var i in invokes.ToArray())
                if (!i.b) invokes.Remove(i);
                else if (i.at <= Time.time + 0.0001f)
                {
                    if (i.rate > 0) i.at += i.rate; else invokes.Remove(i);
                    Call(i.b, i.m);
                }
            Resume(false);
            DG.Tweening.Tween.Tick(step);
            foreach (var b in Live()) if (b.started) Call(b, "LateUpdate");
            // Physics advances once per frame, after LateUpdate, unlike Unity, which steps physics
            // on its fixed timestep before Update, zero or more times per frame.
            Physics.Step(step);
            Resume(true);
            foreach (var d in doomed.ToArray())
                if (d.at <= Time.time + 0.0001f) { doomed.Remove(d); Object.Kill(d.o); }
        }

        internal static T[] All<T>() => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<T>()).ToArray();
        static MonoBehaviour[] Live() => All<MonoBehaviour>().Where(b => b.enabled).ToArray();

        internal static void Start(MonoBehaviour b, IEnumerator e)
        {
            var r = new Routine { b = b, e = e };
            routines.Add(r);
            Advance(r);
        }

        static void Resume(bool endOfFrame)
        {
            foreach (var r in routines.ToArray())
                if (!r.b || !r.b.gameObject.activeInHierarchy) routines.Remove(r);
                else if (endOfFrame ? r.wait is WaitForEndOfFrame
                         : !(r.wait is WaitForEndOfFrame) && r.frame < frame && r.until <= Time.time + 0.0001f) Advance(r);
        }

        static void Advance(Routine r)
        {
            r.frame = frame;
            bool more = false;
            try { more = r.e.MoveNext(); }
            catch (Exception x) { Debug.Error(x.GetType().Name + " in " + r.b.GetType().Name + " coroutine: " + x.Message); }
            if (!more) { routines.Remove(r); return; }
            r.wait = r.e.Current;
            r.until = r.wait is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        /// <summary>Finds a method by name as Unity does: public or private, in the class or its bases.</summary>
        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name);
            return methods[(type, name)] = found;
        }

        /// <summary>Calls a method with no argument; an exception is logged and the frame goes on.</summary>
        internal static object Call(MonoBehaviour b, string name)
        {
            var m = Find(b.GetType(), name);
            return m == null || m.GetParameters().Length > 0 ? null : Call(b, m);
        }

        static object Call(MonoBehaviour b, MethodInfo m, params object[] args)
        {
            try { return m.Invoke(b, args); }
            catch (TargetInvocationException x)
            {
                Debug.Error(x.InnerException.GetType().Name + " in " + b.GetType().Name + "." + m.Name + ": " + x.InnerException.Message);
                return null;
            }
        }

        /// <summary>SendMessage: every MonoBehaviour of the objects with a method of that name.</summary>
        internal static void Send(IEnumerable<GameObject> gos, string name, object arg, SendMessageOptions options = SendMessageOptions.DontRequireReceiver)
        {
            bool found = false;
            foreach (var g in gos.Where(g => g.activeInHierarchy).ToArray())
                foreach (var b in g.comps.OfType<MonoBehaviour>().ToArray())
                {
                    var m = Find(b.GetType(), name);
                    if (m == null) continue;
                    found = true;
                    var ps = m.GetParameters();
                    if (ps.Length == 0) Call(b, m);
                    else if (ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(arg)) Call(b, m, arg);
                    else Debug.Error("Failed to call function " + name + " of class " + b.GetType().Name + " with " + (arg ?? "no argument"));
                }
            if (!found && options == SendMessageOptions.RequireReceiver) Debug.Error("SendMessage " + name + " has no receiver!");
        }

        /// <summary>Awake, OnEnable and OnDisable as objects and behaviours turn on and off.</summary>
        internal static void Refresh(GameObject g)
        {
            foreach (var x in g.Tree().ToArray())
                foreach (var b in x.comps.OfType<MonoBehaviour>().ToArray())
                {
                    bool act = x.activeInHierarchy;
                    if (act && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
                    if ((act && b.enabled) != b.on) { b.on = !b.on; Call(b, b.on ? "OnEnable" : "OnDisable"); }
                }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// Draws nothing in this stub; Unity draws the line in the Scene view for the given
        /// duration.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        internal static void Error(string message) => Console.WriteLine("Error: " + message);
    }

    /// <summary>An asset that the game ships as Resources/&lt;path&gt;.*: the names of its components, one
    /// a line. Built once and kept out of the scene; its clones are in the scene.</summary>
    public static class Resources
    {
        static Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out var asset)) return asset;
            // The stub reads a text file from a Resources folder beside the program and throws if
            // that folder is absent, unlike Unity, which loads an asset built into the player and
            // gives null when the path is not found.
            string file = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), path + ".*").FirstOrDefault();
            GameObject g = null;
            if (file != null)
            {
                g = new GameObject(path) { asset = true };
                Engine.objects.Remove(g);
                var types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).Where(t => typeof(Component).IsAssignableFrom(t)).ToArray();
                foreach (var line in File.ReadAllLines(file).Where(l => l.Trim() != ""))
                    g.AddComponent(types.First(t => t.FullName == line.Trim()));
            }
            return loaded[path] = g;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitForEndOfFrame { }

    public class SerializeField : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class HideInInspector : Attribute { }
    public class ExecuteInEditMode : Attribute { }
}
