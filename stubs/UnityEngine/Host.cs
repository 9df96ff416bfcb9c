/*
 * The stand-in engine's own host API and runtime, in place of Unity's player loop: the scene's
 * root objects, the frame loop (fixed steps, Start, Update, invokes, coroutines, LateUpdate,
 * OnGUI, end of frame), messages by name, activation, destruction, Instantiate's copy, scene loads,
 * and the state the host sets (input, screen, reachability, data folder). A host builds the
 * objects a scene would hold, then runs frames with Frame, Frames or Seconds; Reset starts a fresh
 * world.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal sealed class Invocation
        {
            internal MonoBehaviour owner; internal string method; internal float time, repeat;
            internal Invocation(MonoBehaviour o, string m, float t, float r) { owner = o; method = m; time = t; repeat = r; }
        }

        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(Object obj, float time)> pendingDestroy = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static string pendingScene;
        static bool inFrame;
        internal static bool inFixed;
        static int fixedSteps;
        static float fixedAccumulator;

        /// <summary>Length of one frame in real seconds.</summary>
        public static float frameLength = 0.02f;
        public static int frameCount;
        /// <summary>Exceptions thrown by messages, coroutines and invokes (Unity logs them and goes on).</summary>
        public static readonly List<Exception> errors = new List<Exception>();
        public static readonly List<string> log = new List<string>();
        /// <summary>When set, Debug output is kept in log but not printed.</summary>
        public static bool quiet;

        // What the host sets: input, screen, network, files, scenes.
        public static Vector3 mousePosition;
        public static readonly bool[] mouseButtons = new bool[3];
        public static readonly HashSet<int> mouseButtonsDown = new HashSet<int>(), mouseButtonsUp = new HashSet<int>();
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
        public static readonly List<Touch> touches = new List<Touch>();
        public static float scrollWheel;
        public static bool pointerOverUI;
        public static int screenWidth = 1920, screenHeight = 1080;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string persistentDataPath;
        public static string[] scenes = { "Scene" };
        internal static Scene activeScene = new Scene("Scene", 0);
        public static readonly List<string> openedUrls = new List<string>();

        /// <summary>Starts a fresh world: no objects, time 0, empty PlayerPrefs, a new data folder.</summary>
        public static void Reset()
        {
            roots.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear(); errors.Clear(); log.Clear();
            pendingScene = null; frameCount = 0; fixedSteps = 0; fixedAccumulator = 0;
            Time.time = 0; Time.realtimeSinceStartup = 0; Time.deltaTime = 0; Time.timeScale = 1;
            PlayerPrefs.DeleteAll();
            mousePosition = Vector3.zero; Array.Clear(mouseButtons); mouseButtonsDown.Clear(); mouseButtonsUp.Clear();
            keys.Clear(); keysDown.Clear(); touches.Clear(); scrollWheel = 0; pointerOverUI = false;
            screenWidth = 1920; screenHeight = 1080;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            persistentDataPath = Directory.CreateTempSubdirectory("unity-data").FullName;
            scenes = new[] { "Scene" }; activeScene = new Scene("Scene", 0);
            openedUrls.Clear(); AudioListener.volume = 1; Physics2D.ignoredLayers.Clear();
            // Random restarts from seed 1 on each Reset, so runs repeat, where Unity seeds its
            // Random differently on each start.
            Random.rng = new System.Random(1);
            EventSystems.EventSystem.current = null;
            ChartboostSDK.Chartboost.cached.Clear(); ChartboostSDK.Chartboost.shown.Clear();
        }

        /// <summary>Makes the active scene the named one of the build list, at once.</summary>
        public static void SetScene(string name) => activeScene = new Scene(name, System.Array.IndexOf(scenes, name));

        /// <summary>Keeps an object out of the scene, as a prefab asset: not found and not run.
        /// Call it before adding components; Instantiate's copies join the scene.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.asset = true;
            roots.Remove(go.transform);
            return go;
        }

        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }
        public static void Seconds(float s) => Frames((int)Math.Ceiling(s / frameLength - 1e-4));

        public static void Frame()
        {
            frameCount++;
            inFrame = true;
            // Each frame moves Time.time by frameLength times timeScale, and realtimeSinceStartup
            // by frameLength, rather than by a measured clock as in Unity.
            float dt = frameLength * Time.timeScale;
            Time.realtimeSinceStartup += frameLength;
            Time.time += dt;
            Time.deltaTime = dt;
            fixedAccumulator += dt;
            // One frame may run any number of fixed steps here, where Unity stops catching up at
            // Time.maximumDeltaTime.
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                inFixed = true;
                fixedSteps++;
                RunStarts();
                Broadcast("FixedUpdate");
                Resume(c => c.waitFor is WaitForFixedUpdate && fixedSteps >= c.resumeStep);
                inFixed = false;
            }
            RunStarts();
            Broadcast("Update");
            foreach (Invocation inv in invokes.ToList())
            {
                if (inv.time > Time.time || !invokes.Contains(inv)) continue;
                if (inv.repeat < 0) invokes.Remove(inv); else inv.time += Math.Max(inv.repeat, 1e-4f);
                if (inv.owner) Call(inv.owner, inv.method);
            }
            Resume(c => c.waitFor is WaitForSeconds ? Time.time >= c.resumeTime
                : c.waitFor is Coroutine inner ? inner.done
                : !(c.waitFor is WaitForFixedUpdate || c.waitFor is WaitForEndOfFrame) && frameCount >= c.resumeStep);
            Broadcast("LateUpdate");
            // OnGUI runs once per frame with a Repaint event, where Unity also calls it for Layout
            // and for each input event.
            Event.current.type = EventType.Repaint;
            Broadcast("OnGUI");
            Resume(c => c.waitFor is WaitForEndOfFrame && frameCount >= c.resumeStep);
            foreach (var d in pendingDestroy.ToList())
                if (d.time < 0 || d.time <= Time.time) { pendingDestroy.Remove(d); DestroyNow(d.obj); }
            // A load only destroys the roots not marked keep and switches the active scene. No
            // objects of the new scene are built, as Unity would build them, so the host has to
            // make them.
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                foreach (Transform root in roots.ToList())
                    if (!root.gameObject.keep) DestroyNow(root.gameObject);
                // A name missing from scenes gets build index -1, where Unity refuses to load a
                // scene outside the build list.
                SetScene(name);
            }
            keysDown.Clear(); mouseButtonsDown.Clear(); mouseButtonsUp.Clear(); scrollWheel = 0;
            inFrame = false;
        }

        internal static void LoadScene(string name) => pendingScene = name;

        internal static IEnumerable<GameObject> ActiveObjects() =>
            roots.ToList().SelectMany(r => r.Tree()).Where(g => g.activeInHierarchy);

        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.awoken && mb.gameObject.activeInHierarchy;

        static List<MonoBehaviour> Behaviours() => ActiveObjects().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (Live(mb)) Call(mb, message);
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!Live(mb) || mb.started) continue;
                mb.started = true;
                if (Call(mb, "Start") is IEnumerator e) StartCoroutine(mb, e, null);
            }
        }

        static MethodInfo Find(Type type, string name, bool withArgument)
        {
            if (methods.TryGetValue((type, name + withArgument), out MethodInfo found)) return found;
            for (Type k = type; found == null && k != null && k != typeof(MonoBehaviour); k = k.BaseType)
            {
                var candidates = k.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1).ToList();
                found = candidates.FirstOrDefault(m => m.GetParameters().Length == (withArgument ? 1 : 0)) ?? candidates.FirstOrDefault();
            }
            return methods[(type, name + withArgument)] = found;
        }

        /// <summary>Calls a message by name, as Unity does: a missing one is skipped, and what it throws is logged.</summary>
        internal static object Call(MonoBehaviour mb, string name, object value = null)
        {
            MethodInfo m = Find(mb.GetType(), name, value != null);
            if (m == null) return null;
            try
            {
                return m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        static void Report(Exception e)
        {
            errors.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (!mb.destroyed && mb.enabled && !mb.onEnableCalled && mb.gameObject.activeInHierarchy)
            {
                mb.onEnableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.onEnableCalled) return;
            mb.onEnableCalled = false;
            Call(mb, "OnDisable");
        }

        static void Activate(GameObject root)
        {
            foreach (GameObject g in root.transform.Tree().ToList())
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                    if (g.activeInHierarchy) Wake(mb);
        }

        static void Deactivate(IEnumerable<GameObject> objects)
        {
            foreach (GameObject g in objects.ToList())
            {
                if (g.activeInHierarchy) continue;
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    Disable(mb);
                    StopCoroutines(c => c.owner == mb);
                }
            }
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.activeSelfFlag == value) return;
            var before = go.transform.Tree().Where(g => g.activeInHierarchy).ToList();
            go.activeSelfFlag = value;
            if (value) Activate(go); else Deactivate(before);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now && !wasActive) Activate(go);
            else if (!now && wasActive) Deactivate(go.transform.Tree());
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.gameObject.activeInHierarchy) return;
            if (mb.enabled) Wake(mb); else Disable(mb);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, methodName = name };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
            }
            catch (Exception e)
            {
                co.done = true;
                Report(e);
                return;
            }
            co.waitFor = co.routine.Current;
            if (co.waitFor is WaitForSeconds w) co.resumeTime = Time.time + w.seconds;
            else if (co.waitFor is WaitForFixedUpdate) co.resumeStep = fixedSteps + 1;
            else if (co.waitFor is WaitForEndOfFrame) co.resumeStep = inFrame ? frameCount : frameCount + 1;
            else co.resumeStep = frameCount + 1;
        }

        static void Resume(Func<Coroutine, bool> due)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done || !due(co)) continue;
                if (!co.owner || !co.owner.gameObject.activeInHierarchy) co.done = true;
                else Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutines(Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in coroutines.Where(which)) co.done = true;
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj) pendingDestroy.Add((obj, t > 0 ? Time.time + t : -1));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject g)
            {
                var tree = g.transform.Tree().ToList();
                foreach (GameObject o in tree)
                    foreach (Component c in o.components.ToList()) Unhook(c);
                g.transform.Siblings.Remove(g.transform);
                foreach (GameObject o in tree)
                {
                    o.destroyed = true;
                    foreach (Component c in o.components) c.destroyed = true;
                }
            }
            else if (obj is Component c && !(obj is Transform))
            {
                Unhook(c);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Unhook(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            Disable(mb);
            if (mb.awoken) Call(mb, "OnDestroy");
            StopCoroutines(co => co.owner == mb);
            invokes.RemoveAll(i => i.owner == mb);
        }

        /// <summary>Instantiate: copies the hierarchy, its components and their serialized fields,
        /// with references inside the copy pointed at the copy.</summary>
        internal static T Clone<T>(T original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component from, Component to)>();
            GameObject copy = CopyTree(src, map, pairs);
            copy.name = src.name + "(Clone)";
            foreach (var p in pairs) CopyFields(p.from, p.to, map);
            Transform t = copy.transform;
            t.parentTransform = parent;
            t.Siblings.Add(t);
            if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
            else if (worldSpace && parent != null)
            {
                t.position = src.transform.position;
                t.rotation = src.transform.rotation;
                t.localScale = Transform.Divide(src.transform.lossyScale, parent.lossyScale);
            }
            if (copy.activeInHierarchy) Activate(copy);
            return original is GameObject ? (T)(Object)copy : (T)(Object)copy.components[src.components.IndexOf((Component)(Object)original)];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            roots.Remove(copy.transform);
            copy.tag = src.tag;
            copy.layer = src.layer;
            copy.activeSelfFlag = src.activeSelfFlag;
            map[src] = copy;
            Transform s = src.transform, t = copy.transform;
            map[s] = t;
            t.localPos = s.localPos; t.localRot = s.localRot; t.localScl = s.localScl;
            if (s is RectTransform sr) ((RectTransform)t).sizeDelta = sr.sizeDelta;
            foreach (Component c in src.components.Skip(1))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = copy;
                if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
                copy.components.Add(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (Transform child in s.children)
            {
                Transform ct = CopyTree(child.gameObject, map, pairs).transform;
                ct.parentTransform = t;
                t.children.Add(ct);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type k = from.GetType(); k != typeof(MonoBehaviour) && k != typeof(Behaviour) && k != typeof(Component); k = k.BaseType)
            {
                bool engine = k.Assembly == typeof(Host).Assembly;
                foreach (FieldInfo f in k.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!engine && (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !Serializable(f.FieldType))) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static bool Serializable(Type t) =>
            t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false)
            || (t.IsArray && Serializable(t.GetElementType()))
            || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]));

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (v is System.Array a)
            {
                var copy = System.Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in list) copy.Add(CopyValue(e, map));
                return copy;
            }
            // Any other reference value, such as an instance of a [Serializable] class, is shared
            // with the original, while Unity's Instantiate gives the copy its own instance.
            return v;
        }
    }
}
