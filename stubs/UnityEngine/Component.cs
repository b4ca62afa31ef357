// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (Invoke, coroutines, messages by name).
using System.Collections;

namespace UnityEngine {
    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        /// <summary>
        /// Read-only here, while Unity's Component.tag can also be set.
        /// </summary>
        public string tag { get { return gameObject.tag; } }

        internal virtual void Reset(GameObject owner) {
            gameObject = owner;
            destroyed = false;
        }

        public bool CompareTag(string tag) {
            return gameObject.CompareTag(tag);
        }

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>() {
            return gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>() {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>() {
            return gameObject.GetComponentsInChildren<T>();
        }

        public void SendMessage(string methodName, object value) {
            gameObject.SendMessage(methodName, value);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options) {
            gameObject.SendMessage(methodName, value, options);
        }

        public void SendMessage(string methodName, SendMessageOptions options) {
            gameObject.SendMessage(methodName, null, options, false);
        }

        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) {
            bool received = false;
            for (Transform t = transform; t != null; t = t.parent) {
                received |= t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver, true);
            }
            if (!received && options == SendMessageOptions.RequireReceiver) {
                System.Console.Error.WriteLine("SendMessageUpwards " + methodName + " has no receiver!");
            }
        }
    }

    public class Behaviour : Component {
        bool isEnabled = true;
        internal bool awakened;
        internal bool started;
        internal bool enableCalled;     // OnEnable ran and OnDisable has not yet

        public virtual bool enabled {
            get { return isEnabled; }
            set {
                if (isEnabled == value) return;
                isEnabled = value;
                if (gameObject == null || !gameObject.isLive || !gameObject.activeInHierarchy) return;
                if (value) Engine.Wake(this);
                else Engine.Disable(this);
            }
        }

        /// <summary>
        /// Internal here, while Unity's Behaviour.isActiveAndEnabled is public.
        /// </summary>
        internal bool isActiveAndEnabled {
            get { return isEnabled && !destroyed && gameObject.activeInHierarchy; }
        }

        internal override void Reset(GameObject owner) {
            base.Reset(owner);
            awakened = false;
            started = false;
            enableCalled = false;
        }
    }

    public class MonoBehaviour : Behaviour {
        public void Invoke(string methodName, float time) {
            Engine.invokes.Add(new Engine.Invocation { target = this, methodName = methodName, time = Time.time + time, repeatRate = -1f });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate) {
            Engine.invokes.Add(new Engine.Invocation { target = this, methodName = methodName, time = Time.time + time, repeatRate = repeatRate });
        }

        /// <summary>
        /// Nothing checks the object's state, so this stub starts and advances a coroutine even on
        /// an inactive GameObject, while Unity refuses and logs an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) {
            Coroutine coroutine = new Coroutine(this, null, routine);
            Engine.coroutines.Add(coroutine);
            Engine.Advance(coroutine);
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName) {
            return StartCoroutine(methodName, null, false);
        }

        public Coroutine StartCoroutine(string methodName, object value) {
            return StartCoroutine(methodName, value, true);
        }

        Coroutine StartCoroutine(string methodName, object value, bool hasValue) {
            IEnumerator routine = Engine.CallForResult(this, methodName, value, hasValue) as IEnumerator;
            if (routine == null) return null;
            Coroutine coroutine = StartCoroutine(routine);
            coroutine.methodName = methodName;
            return coroutine;
        }

        public void StopCoroutine(string methodName) {
            foreach (Coroutine c in Engine.coroutines) {
                if (c.owner == this && c.methodName == methodName) c.done = true;
            }
        }
    }

    public class YieldInstruction {
    }

    public sealed class Coroutine : YieldInstruction {
        internal readonly MonoBehaviour owner;
        internal readonly System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
        internal string methodName;
        internal bool done;
        internal float resumeTime;
        internal int lastFrame;
        internal Coroutine waitingFor;

        internal Coroutine(MonoBehaviour owner, string methodName, IEnumerator routine) {
            this.owner = owner;
            this.methodName = methodName;
            stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }
}
