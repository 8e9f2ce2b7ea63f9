/*
 * Stand-in for the Unity engine's object model (UnityEngine): objects, game objects, components,
 * MonoBehaviour with Unity's life cycle and coroutines, transforms, simulated time and scene
 * loading. Unity itself cannot run here; Engine is the host's side of it, which the player (or a
 * test) uses to build scenes and run frames.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// Only this conversion sees the destroyed flag. == is not overloaded, so a destroyed
        /// object still compares unequal to null, whereas in Unity it compares equal.
        /// </summary>
        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        internal Object Copy() => (Object)MemberwiseClone();

        public static GameObject Instantiate(GameObject original) => Engine.Instantiate(original);

        /// <summary>
        /// A GameObject is taken out at once, and a component is only flagged and stays in its
        /// object's component list. Unity defers both to the end of the frame and then removes the
        /// component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) Engine.Remove(go);
            else if (obj != null) obj.destroyed = true;
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => Destroy(obj);

        /// <summary>
        /// The target is cast to GameObject, so a component throws here, though Unity accepts one.
        /// The flag goes on the root of the target's hierarchy.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => Engine.Root(((GameObject)target).transform).gameObject.keepOnLoad = true;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        internal bool keepOnLoad;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            // Every object gets a RectTransform here, where Unity gives a non-UI object a plain
            // Transform.
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            Engine.roots.Add(this);
        }

        public Transform transform { get; }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour && Engine.IsLive(this) && activeInHierarchy) Engine.Wake(behaviour);
            return component;
        }

        public void SetActive(bool value)
        {
            if (value == activeSelf) return;
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (!Engine.IsLive(this)) return;
            if (!wasActive && activeInHierarchy) Engine.Enable(this);
            else if (wasActive && !activeInHierarchy) Engine.Disable(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enabledNow, started;
        internal List<Routine> routines = new List<Routine>();

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName) => Engine.StartRoutine(this, (IEnumerator)Engine.Call(this, methodName), methodName);

        public void StopCoroutine(string methodName) => routines.RemoveAll(r => r.name == methodName);
    }

    public sealed class Coroutine { }

    internal sealed class Routine
    {
        public IEnumerator body;
        public string name;
        public double resumeAt;
        public int lastFrame;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        public Vector3 localScale = Vector3.one;
        /// <summary>Rotation about the z axis in degrees, the only one Rotate is asked for.</summary>
        public float angle;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                if (parentTransform == null) Engine.roots.Remove(gameObject);
                parentTransform = value;
                if (value != null) value.children.Add(this);
                else Engine.roots.Add(gameObject);
            }
        }

        public void Rotate(Vector3 axis, float angle) => this.angle += axis.z * angle;
    }

    public class RectTransform : Transform { }

    public static class Time
    {
        public static float time => (float)Engine.time;
        /// <summary>
        /// A fixed step of one thirtieth of a second, and Time.time advances by exactly that per
        /// frame; in Unity both follow real frame durations.
        /// </summary>
        public static float deltaTime => 1f / Engine.FramesPerSecond;
        public static float timeSinceLevelLoad => (float)(Engine.time - Engine.levelLoadTime);
    }

    /// <summary>The host's side of the engine: scenes, frames and the objects in play.</summary>
    public static class Engine
    {
        public const int FramesPerSecond = 30;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static string pendingScene;
        private static bool building;
        internal static int frame;
        internal static double time, levelLoadTime;

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>A prefab: an object kept out of the scene until Instantiate copies it in.</summary>
        public static GameObject Prefab(string name)
        {
            GameObject prefab = new GameObject(name);
            roots.Remove(prefab);
            return prefab;
        }

        public static IEnumerable<T> FindAll<T>() => roots.SelectMany(FindAll<T>);

        /// <summary>The components of a type on an object and everything under it.</summary>
        public static IEnumerable<T> FindAll<T>(GameObject under) => Tree(under).SelectMany(go => go.components.OfType<T>());

        /// <summary>Runs one frame: Start, Update, coroutines, then a scene load that was asked for.</summary>
        public static void Frame()
        {
            frame++;
            time = frame / (double)FramesPerSecond;
            List<MonoBehaviour> live = roots.SelectMany(Tree).Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<MonoBehaviour>()).Where(b => b.enabledNow).ToList();
            foreach (MonoBehaviour b in live.Where(b => !b.started && b.enabledNow))
            {
                b.started = true;
                if (Call(b, "Start") is IEnumerator body) StartRoutine(b, body, null);
            }
            foreach (MonoBehaviour b in live.Where(b => b.enabledNow)) Call(b, "Update");
            foreach (MonoBehaviour b in live)
                foreach (Routine r in b.routines.ToList())
                    if (b.enabledNow && b.routines.Contains(r) && r.lastFrame < frame && time + 1e-6 >= r.resumeAt) Step(b, r);
            Input.keysDown.Clear();
            if (pendingScene != null) Load();
        }

        /// <summary>Drops every object and every stand-in's state, as a fresh start of the program.</summary>
        public static void Reset()
        {
            foreach (GameObject go in roots.ToList()) Remove(go);
            scenes.Clear();
            pendingScene = null;
            frame = 0;
            time = levelLoadTime = 0;
            Input.keysDown.Clear();
            Application.isQuitting = false;
            PlayerPrefs.Reset();
            ZPlayerPrefs.Reset();
            Microphone.Reset();
            UnityEngine.Advertisements.Advertisement.Reset();
            GoogleMobileAds.Api.BannerView.status = "none";
            Everyplay.Reset();
            HedgehogTeam.EasyTouch.EasyTouch.current = new HedgehogTeam.EasyTouch.Gesture();
        }

        internal static void LoadScene(string name) => pendingScene = name;

        private static void Load()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject go in roots.Where(go => !go.keepOnLoad).ToList()) Remove(go);
            int first = roots.Count;
            building = true;
            scenes[name]();
            building = false;
            levelLoadTime = time;
            foreach (GameObject go in roots.Skip(first).ToList())
                if (go.activeSelf) Enable(go);
        }

        internal static IEnumerable<GameObject> Tree(GameObject go) =>
            new[] { go }.Concat(go.transform.children.ToList().SelectMany(t => Tree(t.gameObject)));

        internal static Transform Root(Transform t) => t.parent == null ? t : Root(t.parent);

        internal static bool IsLive(GameObject go) => !building && roots.Contains(Root(go.transform).gameObject);

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
                if (b.gameObject.destroyed) return;
            }
            if (!b.enabledNow)
            {
                b.enabledNow = true;
                Call(b, "OnEnable");
            }
        }

        internal static void Enable(GameObject go)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
            {
                Wake(b);
                if (go.destroyed || !go.activeInHierarchy) return;
            }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Enable(child.gameObject);
        }

        internal static void Disable(GameObject go)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().Where(b => b.enabledNow).ToList())
            {
                b.enabledNow = false;
                b.routines.Clear();
                Call(b, "OnDisable");
            }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Disable(child.gameObject);
        }

        /// <summary>
        /// Deactivation sends OnDisable, but no OnDestroy is ever sent, unlike Unity.
        /// </summary>
        internal static void Remove(GameObject go)
        {
            if (go.destroyed) return;
            if (IsLive(go) && go.activeInHierarchy) Disable(go);
            foreach (GameObject part in Tree(go).ToList())
            {
                part.destroyed = true;
                part.components.ForEach(c => c.destroyed = true);
            }
            if (go.transform.parent != null) go.transform.parent = null;
            roots.Remove(go);
        }

        internal static GameObject Instantiate(GameObject original)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, copies);
            foreach (Component component in copies.Values.OfType<Component>())
                for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(component) is Object value && copies.TryGetValue(value, out Object mapped))
                            field.SetValue(component, mapped);
            if (!building && copy.activeSelf) Enable(copy);
            return copy;
        }

        private static GameObject Copy(GameObject original, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(original.name) { activeSelf = original.activeSelf };
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component component in original.components.Skip(1))
            {
                Component clone = (Component)component.Copy();
                clone.gameObject = copy;
                if (clone is MonoBehaviour b) b.routines = new List<Routine>();
                copy.components.Add(clone);
                copies[component] = clone;
            }
            foreach (Transform child in original.transform.children.ToList())
                Copy(child.gameObject, copies).transform.parent = copy.transform;
            return copy;
        }

        /// <summary>
        /// DoNotWrapExceptions lets an exception from Awake, Update or any other message escape the
        /// whole frame, whereas Unity logs it and goes on with the other behaviours.
        /// </summary>
        internal static object Call(MonoBehaviour b, string method) =>
            b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
                ?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);

        internal static Coroutine StartRoutine(MonoBehaviour b, IEnumerator body, string name)
        {
            Routine r = new Routine { body = body, name = name };
            b.routines.Add(r);
            Step(b, r);
            return new Coroutine();
        }

        /// <summary>
        /// Only WaitForSeconds delays a routine. Any other yielded value, a nested IEnumerator or
        /// Coroutine included, resumes it next frame, while Unity waits for a nested routine to
        /// finish.
        /// </summary>
        private static void Step(MonoBehaviour b, Routine r)
        {
            r.lastFrame = frame;
            if (!r.body.MoveNext()) b.routines.Remove(r);
            else r.resumeAt = r.body.Current is WaitForSeconds wait ? time + wait.seconds : 0;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame, as Unity does.</summary>
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
    }
}
