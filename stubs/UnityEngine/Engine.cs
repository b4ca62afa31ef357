// Stand-in for the Unity engine: the frame loop, Time and SceneManager. Engine is host-facing: the host
// calls Engine.Step once a frame; tests call Engine.Reset between runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public static class Engine {
        internal const string DontDestroyOnLoadScene = "DontDestroyOnLoad";
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static string activeScene = "";
        internal static string pendingScene;
        internal static bool unloading;
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

        internal class Invocation {
            public MonoBehaviour target;
            public string methodName;
            public float time;
            public float repeatRate;
        }

        public static int frameCount { get; private set; }

        /// <summary>Runs one frame of deltaTime real seconds.</summary>
        public static void Step(float deltaTime) {
            frameCount++;
            Time.unscaledDeltaTime = deltaTime;
            // Nothing caps the step here, so a long real step passes in full, scaled by timeScale,
            // while Unity limits deltaTime by Time.maximumDeltaTime.
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.unscaledTime += deltaTime;
            Time.time += Time.deltaTime;

            foreach (MonoBehaviour b in Behaviours()) {
                if (!b.started && b.enableCalled && !b.destroyed) {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            // This loop never calls FixedUpdate, while Unity runs it on its fixed timestep ahead
            // of the trigger messages and Update.
            Physics2D.SendTriggerMessages();
            foreach (MonoBehaviour b in Behaviours()) {
                if (b.started && b.enableCalled && !b.destroyed) Call(b, "Update");
            }
            RunInvokes();
            // Only done is checked, so coroutines of a component destroyed on its own keep running
            // here, while Unity stops a MonoBehaviour's coroutines when it is destroyed.
            foreach (Coroutine c in coroutines.ToArray()) {
                if (!c.done && c.lastFrame < frameCount && Time.time >= c.resumeTime && (c.waitingFor == null || c.waitingFor.done)) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
            foreach (GameObject go in LiveObjects()) {
                foreach (Component c in go.components.ToArray()) {
                    if (c is Animator a && a.enableCalled && !a.destroyed && go.activeInHierarchy) a.Advance(Time.deltaTime);
                }
            }
            foreach (MonoBehaviour b in Behaviours()) {
                if (b.started && b.enableCalled && !b.destroyed) Call(b, "LateUpdate");
            }
            Input.EndFrame();
            Screen.EndFrame();
            foreach (KeyValuePair<Object, float> pending in pendingDestroys.ToArray()) {
                if (pending.Value <= Time.time) {
                    pendingDestroys.Remove(pending);
                    DestroyNow(pending.Key);
                }
            }
            if (pendingScene != null) {
                string scene = pendingScene;
                pendingScene = null;
                unloading = true;
                foreach (GameObject root in roots.ToArray()) {
                    if (root.sceneName != DontDestroyOnLoadScene) DestroyNow(root);
                }
                unloading = false;
                activeScene = scene;
                SceneManager.RaiseSceneLoaded(scene);
            }
        }

        /// <summary>Destroys every object and clears time, input, random and scene state, for a fresh run.</summary>
        public static void Reset() {
            unloading = true;
            foreach (GameObject root in roots.ToArray()) DestroyNow(root);
            unloading = false;
            roots.Clear();
            pendingDestroys.Clear();
            invokes.Clear();
            coroutines.Clear();
            Physics2D.Reset();
            pendingScene = null;
            activeScene = "";
            frameCount = 0;
            Time.time = Time.deltaTime = Time.unscaledDeltaTime = Time.unscaledTime = 0f;
            Time.timeScale = 1f;
            Input.ResetAll();
            Random.Reset();
            Application.quitRequested = false;
            SceneManager.ClearHandlers();
        }

        static void RunInvokes() {
            foreach (Invocation invocation in invokes.ToArray()) {
                if (invocation.target.destroyed) {
                    invokes.Remove(invocation);
                } else if (invocation.time <= Time.time) {
                    if (invocation.repeatRate > 0f) invocation.time += invocation.repeatRate;
                    else invokes.Remove(invocation);
                    Call(invocation.target, invocation.methodName);
                }
            }
        }

        internal static IEnumerable<GameObject> LiveObjects() {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject root in roots.ToArray()) Collect(root.transform, found);
            return found;
        }

        static void Collect(Transform t, List<GameObject> found) {
            found.Add(t.gameObject);
            foreach (Transform child in t.children) Collect(child, found);
        }

        static List<MonoBehaviour> Behaviours() {
            List<MonoBehaviour> found = new List<MonoBehaviour>();
            foreach (GameObject go in LiveObjects()) {
                foreach (Component c in go.components) {
                    if (c is MonoBehaviour b) found.Add(b);
                }
            }
            return found;
        }

        /// <summary>Wakes a component whose object is live and active: Awake once, then OnEnable if enabled.</summary>
        internal static void Wake(Component component) {
            if (!(component is Behaviour b) || b.destroyed) return;
            if (!b.awakened) {
                b.awakened = true;
                if (b is MonoBehaviour) Call(b, "Awake");
            }
            if (b.enabled && !b.enableCalled && !b.destroyed && b.gameObject.activeInHierarchy) {
                b.enableCalled = true;
                if (b is MonoBehaviour) Call(b, "OnEnable");
            }
        }

        internal static void Disable(Behaviour b) {
            if (!b.enableCalled) return;
            b.enableCalled = false;
            if (b is MonoBehaviour) Call(b, "OnDisable");
        }

        internal static void Activate(GameObject go) {
            if (!go.isLive || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray()) {
                if (go.activeInHierarchy) Wake(c);
            }
            foreach (Transform child in go.transform.children.ToArray()) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go) {
            foreach (Component c in go.components.ToArray()) {
                if (c is Behaviour b) Disable(b);
            }
            foreach (Coroutine c in coroutines) {
                if (c.owner.gameObject == go) c.done = true;
            }
            foreach (Transform child in go.transform.children.ToArray()) Deactivate(child.gameObject);
        }

        static void DestroyNow(Object obj) {
            if (obj.destroyed) return;
            if (obj is GameObject go) {
                Deactivate(go);
                DestroyTree(go);
                Transform parent = go.transform.parent;
                if (parent != null) parent.children.Remove(go.transform);
                else roots.Remove(go);
            } else if (obj is Transform t) {
                DestroyNow(t.gameObject);
            } else if (obj is Component c) {
                if (c is Behaviour b) {
                    Disable(b);
                    if (b.awakened && b is MonoBehaviour) Call(b, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            } else {
                obj.destroyed = true;
            }
        }

        static void DestroyTree(GameObject go) {
            foreach (Component c in go.components) {
                if (c is Behaviour b && b.awakened && b is MonoBehaviour) Call(b, "OnDestroy");
                c.destroyed = true;
            }
            go.destroyed = true;
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
        }

        internal static void Advance(Coroutine c) {
            c.lastFrame = frameCount;
            c.waitingFor = null;
            while (c.stack.Count > 0) {
                IEnumerator top = c.stack.Peek();
                bool more;
                try {
                    more = top.MoveNext();
                } catch (Exception e) {
                    Log(c.owner, e);
                    c.done = true;
                    return;
                }
                if (!more) {
                    c.stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested) {
                    c.stack.Push(nested);
                    continue;
                }
                if (yielded is WaitForSeconds wait) c.resumeTime = Time.time + wait.seconds;
                else if (yielded is Coroutine other) c.waitingFor = other;
                return;
            }
            c.done = true;
        }

        static MethodInfo[] Find(Type type, string name) {
            if (methods.TryGetValue((type, name), out MethodInfo[] found)) return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (m.Name == name && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
                }
            }
            found = list.ToArray();
            methods[(type, name)] = found;
            return found;
        }

        internal static bool Call(Component target, string name) {
            return Call(target, name, null, false);
        }

        internal static bool Call(Component target, string name, object value, bool hasValue) {
            MethodInfo method = Pick(target, name, value, hasValue);
            if (method == null) return false;
            Invoke(target, method, value);
            return true;
        }

        internal static object CallForResult(Component target, string name, object value, bool hasValue) {
            MethodInfo method = Pick(target, name, value, hasValue);
            return method == null ? null : Invoke(target, method, value);
        }

        // The overload whose parameter count fits: one parameter for a value, none without; else the other.
        static MethodInfo Pick(Component target, string name, object value, bool hasValue) {
            MethodInfo best = null;
            foreach (MethodInfo m in Find(target.GetType(), name)) {
                int count = m.GetParameters().Length;
                if (count > 1) continue;
                bool fits = hasValue ? count == 1 && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)) : count == 0;
                if (fits) return m;
                if (best == null) best = m;
            }
            return best;
        }

        static object Invoke(Component target, MethodInfo method, object value) {
            try {
                ParameterInfo[] parameters = method.GetParameters();
                object[] args = parameters.Length == 0 ? null : new object[] { Argument(parameters[0].ParameterType, value) };
                return method.Invoke(target, args);
            } catch (TargetInvocationException e) {
                Log(target, e.InnerException);
                return null;
            }
        }

        static object Argument(Type type, object value) {
            if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (!type.IsInstanceOfType(value) && value is IConvertible && type.IsPrimitive) return Convert.ChangeType(value, type);
            return value;
        }

        // As Unity does, an exception in a script is logged and the frame goes on.
        static void Log(Component target, Exception e) {
            Console.Error.WriteLine(e.GetType().Name + " in " + target.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }
    }

    public static class Time {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Internal here, while Unity's Time.unscaledTime is public.
        /// </summary>
        internal static float unscaledTime { get; set; }
    }
}

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public string name { get; internal set; }
        public bool isLoaded { get; internal set; }
    }

    public enum LoadSceneMode {
        Single,
        Additive
    }

    public static class SceneManager {
        /// <summary>Host-facing: raised after a scene load, where the host fills the scene as its file would.</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() {
            // isLoaded stays false here, while in Unity the active scene reports isLoaded as true.
            return new Scene { name = Engine.activeScene };
        }

        public static void LoadScene(string sceneName) {
            Engine.pendingScene = sceneName;
        }

        internal static void RaiseSceneLoaded(string sceneName) {
            sceneLoaded?.Invoke(new Scene { name = sceneName }, LoadSceneMode.Single);
        }

        internal static void ClearHandlers() {
            sceneLoaded = null;
        }
    }
}
