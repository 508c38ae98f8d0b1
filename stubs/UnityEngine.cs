// Stand-in for the Unity engine, which can't run here: the members of UnityEngine, UnityEngine.UI,
// UnityEngine.AI, UnityEngine.SceneManagement and UnityEngine.EventSystems that the game's scripts
// call, run headless. It keeps the engine's rules that the scripts rely on: the life cycle, deferred
// Destroy, destroyed objects equal to null, coroutines, Invoke and scene loads. Engine.cs holds the
// frame loop and Host, the host's own members.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public string name
        {
            get { return this is Component c ? c.gameObject.name : objectName; }
            set { if (this is Component c) c.gameObject.name = value; else objectName = value; }
        }

        // A destroyed object equals null and converts to false.
        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b) { return !a == !b && (!a || ReferenceEquals(a, b)); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        /// <summary>
        /// Equals here is plain reference equality, so a destroyed object's Equals(null) is false,
        /// where Unity's Equals gives the same answer as ==.
        /// </summary>
        public override bool Equals(object other) { return base.Equals(other); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original); }
        // The object goes at the end of the frame, so the caller's remaining lines still run.
        public static void Destroy(Object obj) { Engine.destroyQueue.Add(obj); }
        public static void DontDestroyOnLoad(Object target) { Engine.GameObjectOf(target).kept = true; }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type)
        {
            return Engine.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components)
                .FirstOrDefault(type.IsInstanceOfType);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept, asset;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;

        // A prefab (asset) and everything under an inactive parent is out of play.
        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null ? !asset : transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            Engine.Changed(this, was);
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (activeInHierarchy) Engine.Wake(component);
            return component;
        }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        // Inactive objects are skipped, with everything under them.
        public T[] GetComponentsInChildren<T>()
        {
            if (!activeInHierarchy) return new T[0];
            return components.OfType<T>().Concat(transform.children.SelectMany(t => t.gameObject.GetComponentsInChildren<T>())).ToArray();
        }
    }

    public class Component : Object
    {
        internal bool awake, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true, live;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (!gameObject.activeInHierarchy) return;
                if (value) Engine.Wake(this);
                else { live = false; Engine.Send(this, "OnDisable"); }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Returns nothing here, where Unity returns a Coroutine handle that can be yielded or
        /// stopped.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) { Engine.StartRoutine(this, routine, null); }
        public void StartCoroutine(string methodName) { Engine.StartRoutine(this, (IEnumerator)Engine.Send(this, methodName), methodName); }
        // Stops only the coroutines that were started by this name.
        public void StopCoroutine(string methodName) { Engine.routines.RemoveAll(r => r.owner == this && r.name == methodName); }
        public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Time.time + time }); }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get { return parentTransform; } }
        public int childCount { get { return children.Count; } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }

        // A child keeps its local place, so it moves with its parent.
        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
            set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            bool was = gameObject.activeInHierarchy;
            if (parent != null) parent.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
            Engine.Changed(gameObject, was);
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
        public override string ToString() { return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ", " + z.ToString("F1") + ")"; }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }
        public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

        // Rotates about z, then x, then y, as the engine does.
        public static Quaternion Euler(float x, float y, float z) { return Axis(new Vector3(0, 1, 0), y) * Axis(new Vector3(1, 0, 0), x) * Axis(new Vector3(0, 0, 1), z); }

        static Quaternion Axis(Vector3 axis, float degrees)
        {
            double half = degrees * Mathf.Deg2Rad / 2;
            Vector3 v = axis * (float)Math.Sin(half);
            return new Quaternion(v.x, v.y, v.z, (float)Math.Cos(half));
        }

        public Vector3 eulerAngles
        {
            get
            {
                double ex = Math.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1));
                double ey = Math.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y));
                double ez = Math.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z));
                return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
            }
        }

        static float Degrees(double radians) { return (float)((radians * Mathf.Rad2Deg % 360 + 360) % 360); }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = 2 * Vector3.Cross(u, v);
            return v + q.w * t + Vector3.Cross(u, t);
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180), Rad2Deg = (float)(180 / Math.PI);
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static int Clamp(int value, int min, int max) { return Math.Clamp(value, min, max); }
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
    }

    // Kept in memory, for the life of the process.
    public static class PlayerPrefs
    {
        public static int GetInt(string key, int defaultValue = 0) { return Engine.prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Engine.prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { Engine.prefs[key] = value; }
        public static void SetString(string key, string value) { Engine.prefs[key] = value; }
        public static bool HasKey(string key) { return Engine.prefs.ContainsKey(key); }
        public static void DeleteAll() { Engine.prefs.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Write("" + message); }
        public static void LogWarning(object message) { Engine.Write("Warning: " + message); }
        public static void LogError(object message) { Engine.Write("Error: " + message); }
    }

    public static class Application
    {
        /// <summary>
        /// This value is fixed here, where Unity returns the application's bundle identifier from
        /// its player settings.
        /// </summary>
        public static string identifier { get { return "com.DefaultCompany.Game"; } }
        // The last address opened, for whoever hosts the game.
        public static string openedURL { get; internal set; }
        /// <summary>
        /// Only records and logs the address, where Unity hands it to the platform to open.
        /// </summary>
        public static void OpenURL(string url) { openedURL = url; Debug.Log("OpenURL " + url); }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; }
        public static int frameCount { get; internal set; }
    }

    /// <summary>
    /// These members have other numbers than Unity's KeyCode, where A is 97, so a cast to or from
    /// int gives other values.
    /// </summary>
    public enum KeyCode { None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
        // Button 0 is the primary touch.
        public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.tapped; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation
    {
        internal string scene;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Only logs the clip's name, and no sound plays.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { Debug.Log("PlayOneShot " + clip); }
    }

    public class AnimatorControllerParameter
    {
        public string name;
    }

    // Values are kept by hash; only its controller's parameters can be set, as in the engine.
    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> values = new Dictionary<int, object>();
        public AnimatorControllerParameter[] parameters = new AnimatorControllerParameter[0];

        /// <summary>
        /// Uses the .NET string hash, so the ids differ from those of Unity's StringToHash.
        /// </summary>
        public static int StringToHash(string name) { return name.GetHashCode(); }
        public void SetBool(int id, bool value) { Set(id, value); }
        public void SetBool(string name, bool value) { Set(StringToHash(name), value); }
        public bool GetBool(int id) { return values.TryGetValue(id, out object v) && (bool)v; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public void SetFloat(int id, float value) { Set(id, value); }
        public void SetFloat(string name, float value) { Set(StringToHash(name), value); }
        public float GetFloat(int id) { return values.TryGetValue(id, out object v) ? (float)v : 0; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        // A trigger stays set, and reads back through GetBool.
        public void SetTrigger(int id) { Set(id, true); }
        public void SetTrigger(string name) { Set(StringToHash(name), true); }

        void Set(int id, object value)
        {
            if (parameters.Any(p => StringToHash(p.name) == id)) values[id] = value;
            else Debug.LogWarning("Animator " + name + ": parameter " + id + " does not exist.");
        }

        public override string ToString()
        {
            return (enabled ? "" : "(disabled) ") + string.Join(" ", parameters.Where(p => values.ContainsKey(StringToHash(p.name)))
                .Select(p => p.name + "=" + values[StringToHash(p.name)]));
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour { public string text = ""; }
    public class Button : MonoBehaviour { }
    public class Slider : MonoBehaviour { public float value; }
}

namespace UnityEngine.EventSystems
{
    // Nothing here is called; it only lets `using UnityEngine.EventSystems` resolve.
    class EventSystem { }
}

namespace UnityEngine.AI
{
    // Walks its transform straight toward the destination each frame, at its speed.
    public class NavMeshAgent : Behaviour
    {
        Vector3 destination;
        public float speed = 3.5f;
        public Vector3 velocity { get; private set; }
        public Vector3 desiredVelocity { get { return velocity; } }
        public float remainingDistance { get; private set; }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            remainingDistance = (target - transform.position).magnitude;
            // Always true here, where Unity returns false when the destination can't be requested.
            return true;
        }

        void Update()
        {
            float step = speed * Time.deltaTime;
            if (remainingDistance <= step)
            {
                if (remainingDistance > 0) transform.position = destination;
                remainingDistance = 0;
                velocity = Vector3.zero;
                return;
            }
            velocity = (destination - transform.position) * (speed / remainingDistance);
            transform.position = transform.position + velocity * Time.deltaTime;
            remainingDistance -= step;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    // A load takes effect at the end of the frame; LoadSceneAsync finishes over a few frames.
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }
        public static Scene GetActiveScene() { return new Scene { name = Engine.sceneName }; }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            // The returned operation has no allowSceneActivation, so the load always completes on
            // its own as Host.Step drives it.
            AsyncOperation load = new AsyncOperation { scene = sceneName };
            Engine.loads.Add(load);
            return load;
        }
    }
}
