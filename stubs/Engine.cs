// Stand-in for the Unity player's frame loop, behind UnityEngine.cs. Engine keeps the world (objects,
// coroutines, invokes, scene loads, PlayerPrefs, the log) and sends the engine's messages: Awake then
// OnEnable when an object comes into play, Start before the first Update, Update every frame, OnDisable
// when it leaves play. Host holds the members of whoever plays the engine's part: the example and tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ChartboostSDK;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// Each Step moves time on by this fixed 1/30 s, times timeScale, where Unity's frame time
        /// follows the real clock; timeScale 0.5, for example, gives a deltaTime of 1/60.
        /// </summary>
        public const float FrameTime = 1f / 30;

        public static List<string> Log { get { return Engine.log; } }
        public static IReadOnlyDictionary<string, object> Prefs { get { return Engine.prefs; } }
        public static GameObject[] Objects { get { return Engine.objects.Where(go => go.activeInHierarchy).ToArray(); } }

        // LoadScene builds a scene by calling the builder registered under its name (its build settings).
        public static void RegisterScene(string name, Action build) { Engine.builders[name] = build; }

        // A prefab is kept out of play: its components wake only in the copies that Instantiate makes.
        public static GameObject Prefab(string name) { return new GameObject(name) { asset = true }; }

        public static void Step()
        {
            Engine.FlushDestroyed();
            Time.frameCount++;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            List<Action> due = Engine.later;
            Engine.later = new List<Action>();
            due.ForEach(answer => answer());
            foreach (Behaviour b in Engine.Live().Where(b => !b.started))
            {
                b.started = true;
                Engine.Send(b, "Start");
            }
            foreach (Behaviour b in Engine.Live().Where(b => b.started)) if (b.live) Engine.Send(b, "Update");
            foreach (Engine.Routine r in Engine.routines.ToArray())
                if (Engine.routines.Contains(r) && Time.frameCount >= r.frame && Time.time >= r.until) Engine.Resume(r);
            foreach (Engine.Invocation i in Engine.invokes.Where(i => Time.time >= i.at).ToArray())
            {
                Engine.invokes.Remove(i);
                if (i.owner) Engine.Send(i.owner, i.method);
            }
            // Progress here follows a fixed schedule, where Unity's tracks the real load: it goes
            // 0, 0.3, 0.6, 0.9 over three steps, and the fourth step builds the scene and sets
            // isDone.
            foreach (AsyncOperation load in Engine.loads.ToArray())
            {
                if (load.progress >= 0.9f)
                {
                    Engine.loads.Remove(load);
                    Engine.LoadScene(load.scene);
                    load.progress = 1;
                    load.isDone = true;
                }
                else load.progress = Math.Min(0.9f, load.progress + 0.3f);
            }
            Engine.FlushDestroyed();
            string scene = Engine.pendingScene;
            Engine.pendingScene = null;
            if (scene != null) Engine.LoadScene(scene);
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds; t += FrameTime) Step();
        }

        public static void PressKey(KeyCode key)
        {
            Engine.keysDown.Add(key);
            Step();
            Engine.keysDown.Clear();
        }

        public static void Tap()
        {
            Engine.tapped = true;
            Step();
            Engine.tapped = false;
        }

        // A fresh world, as a new launch with a domain reload would give: the scripts' static fields
        // go back to their defaults, and the stand-ins to their first state.
        public static void Reset()
        {
            Engine.Reset();
            // Each writable static field of an assembly that references Stubs is set to zero or
            // null; no static initializer or static constructor runs again, as it would after a
            // real domain reload.
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                if (assembly.GetReferencedAssemblies().Any(a => a.Name == "Stubs"))
                    foreach (Type type in assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
                        foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            Advertisement.Reset();
            AndroidInAppPurchaseManager.Reset();
            MobileAds.Reset();
            Chartboost.Reset();
        }
    }

    static class Engine
    {
        internal class Routine { public MonoBehaviour owner; public string name; public IEnumerator body; public int frame; public float until; }
        internal class Invocation { public MonoBehaviour owner; public string method; public float at; }

        internal static List<GameObject> objects;
        internal static List<Object> destroyQueue;
        internal static List<Routine> routines;
        internal static List<Invocation> invokes;
        internal static List<AsyncOperation> loads;
        internal static List<Action> later;
        internal static Dictionary<string, Action> builders;
        internal static Dictionary<string, object> prefs;
        internal static List<string> log;
        internal static HashSet<KeyCode> keysDown;
        internal static bool tapped;
        internal static string sceneName, pendingScene;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        static Engine() { Reset(); }

        internal static void Reset()
        {
            objects = new List<GameObject>();
            destroyQueue = new List<Object>();
            routines = new List<Routine>();
            invokes = new List<Invocation>();
            loads = new List<AsyncOperation>();
            later = new List<Action>();
            builders = new Dictionary<string, Action>();
            prefs = new Dictionary<string, object>();
            log = new List<string>();
            keysDown = new HashSet<KeyCode>();
            tapped = false;
            sceneName = "";
            pendingScene = null;
            Time.time = Time.deltaTime = 0;
            Time.frameCount = 0;
            Time.timeScale = 1;
            Application.openedURL = null;
        }

        internal static void Write(string line)
        {
            log.Add(line);
            Console.WriteLine(line);
        }

        // An answer that comes on the next frame, as from a device's plugin.
        internal static void Later(Action answer) { later.Add(answer); }

        internal static GameObject GameObjectOf(Object o) { return o as GameObject ?? ((Component)o).gameObject; }

        internal static List<Behaviour> Live()
        {
            return objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<Behaviour>().Where(b => b.live).ToList();
        }

        // Calls the script's own method of that name, if it has one; an exception is logged, and play goes on.
        internal static object Send(Component c, string message)
        {
            Type type = c.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(type, message)] = method;
            }
            try { return method == null ? null : method.Invoke(c, null); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); return null; }
        }

        internal static void Wake(Component c)
        {
            if (!c.awake)
            {
                c.awake = true;
                Send(c, "Awake");
            }
            if (c is Behaviour b && b.isEnabled && !b.live && c.gameObject.activeInHierarchy)
            {
                b.live = true;
                Send(b, "OnEnable");
            }
        }

        static void Sleep(Component c)
        {
            if (c is Behaviour b && b.live)
            {
                b.live = false;
                Send(b, "OnDisable");
            }
            routines.RemoveAll(r => r.owner == c);
        }

        internal static void Changed(GameObject go, bool wasActive)
        {
            if (wasActive != go.activeInHierarchy) SetLive(go, !wasActive);
        }

        static void SetLive(GameObject go, bool on)
        {
            foreach (Component c in go.components.ToArray())
                if (on) Wake(c); else Sleep(c);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) SetLive(child.gameObject, on);
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body, string name)
        {
            Routine r = new Routine { owner = owner, body = body, name = name };
            routines.Add(r);
            Resume(r);
        }

        // Runs to the next yield: null waits a frame, WaitForSeconds that much scaled time.
        internal static void Resume(Routine r)
        {
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e) { Debug.LogError(e); more = false; }
            if (!more)
            {
                routines.Remove(r);
                return;
            }
            r.frame = Time.frameCount + 1;
            // Any other yielded value, a nested IEnumerator among them, waits one frame here,
            // where Unity first runs a yielded IEnumerator to its end; WaitForSeconds(0.5) yielded
            // at time 1.0 resumes on the first later frame whose time is at least 1.5.
            r.until = r.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
        }

        internal static void FlushDestroyed()
        {
            List<Object> queue = destroyQueue;
            destroyQueue = new List<Object>();
            foreach (Object o in queue)
            {
                if (o is GameObject go) Kill(go);
                else if (o is Component c && c)
                {
                    Sleep(c);
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
            }
        }

        static void Kill(GameObject go)
        {
            if (!go) return;
            if (go.activeInHierarchy) SetLive(go, false);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
            objects.Remove(go);
            go.transform.children.ForEach(child => MarkDestroyed(child.gameObject));
        }

        // Destroys what DontDestroyOnLoad did not keep, then builds the scene with its builder.
        internal static void LoadScene(string name)
        {
            if (!builders.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject go in objects.Where(go => go.transform.parent == null && !go.kept).ToArray()) Kill(go);
            sceneName = name;
            build();
        }

        // Clones the whole hierarchy; a field that referred inside the original refers to its copy.
        internal static Object Instantiate(Object original)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject source = GameObjectOf(original);
            GameObject copy = Copy(source, null, copies);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in copies)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, copies);
            if (copy.activeInHierarchy) SetLive(copy, true);
            return copies[original];
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> copies)
        {
            GameObject go = new GameObject(source.name) { activeSelf = source.activeSelf };
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.parentTransform = parent;
            if (parent != null) parent.children.Add(go.transform);
            copies[source] = go;
            copies[source.transform] = go.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObject = go;
                go.components.Add(n);
                copies[c] = n;
            }
            foreach (Transform child in source.transform.children) Copy(child.gameObject, go.transform, copies);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> copies)
        {
            if (from is Behaviour b) ((Behaviour)to).isEnabled = b.isEnabled;
            // Every instance field that the script's own classes declare is copied, private and
            // unmarked ones too, where Unity copies only serialized fields.
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(from);
                    // Only a single reference or an Object[] is mapped to the copies; a List or
                    // other collection is shared as is by the original and the copy, where Unity
                    // remaps serialized lists too.
                    if (value is Object o && copies.TryGetValue(o, out Object copy)) value = copy;
                    else if (value is Object[] array)
                    {
                        Object[] mapped = (Object[])array.Clone();
                        for (int i = 0; i < mapped.Length; i++)
                            if (!(mapped[i] is null) && copies.TryGetValue(mapped[i], out copy)) mapped[i] = copy;
                        value = mapped;
                    }
                    f.SetValue(to, value);
                }
        }
    }
}
