// Stand-in for the Unity engine: GameObject, a named holder of components in a scene or a prefab.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal string sceneName;      // roots only: the scene that holds them, null for a prefab

        public bool activeSelf { get; internal set; } = true;
        /// <summary>
        /// Any string is accepted here, while Unity throws when the tag is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform { get; }
        public GameObject gameObject { get { return this; } }

        public GameObject(string name) : this(name, true) {
        }

        internal GameObject(string name, bool inScene) {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            if (inScene) {
                sceneName = Engine.activeScene;
                Engine.roots.Add(this);
            }
        }

        public bool activeInHierarchy {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal bool isLive {
            get { return !destroyed && transform.Root.gameObject.sceneName != null; }
        }

        /// <summary>The scene that holds the object; not loaded while it unloads.</summary>
        public Scene scene {
            get {
                string name = transform.Root.gameObject.sceneName;
                return new Scene { name = name, isLoaded = name != null && !Engine.unloading };
            }
        }

        /// <summary>
        /// Host-facing: takes this root out of the scene and keeps it as a prefab (no messages, not found
        /// by Find), active so that its copies are. Build it inactive, set its fields, then call this.
        /// </summary>
        public GameObject MakePrefab() {
            Engine.roots.Remove(this);
            sceneName = null;
            activeSelf = true;
            return this;
        }

        /// <summary>
        /// The name is compared whole, so a name containing '/' does not walk the hierarchy as it
        /// does in Unity's GameObject.Find.
        /// </summary>
        public static GameObject Find(string name) {
            foreach (GameObject go in Engine.LiveObjects()) {
                if (go.activeInHierarchy && go.name == name) return go;
            }
            return null;
        }

        public bool CompareTag(string tag) {
            return this.tag == tag;
        }

        public void SetActive(bool value) {
            if (activeSelf == value) return;
            activeSelf = value;
            if (value) Engine.Activate(this);
            else Engine.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type) {
            // Only m_Type0 is honoured here, while Unity also adds the second and third types that
            // RequireComponent can name.
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true)) {
                if (required.m_Type0 != null && GetComponent(required.m_Type0) == null) AddComponent(required.m_Type0);
            }
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            if (component is MonoBehaviour) InitializeSerializedFields(component);
            components.Add(component);
            if (isLive && activeInHierarchy) Engine.Wake(component);
            return component;
        }

        // As Unity's serializer leaves them: public strings empty, public lists and arrays empty, never null.
        static void InitializeSerializedFields(Component component) {
            // Only public fields are filled here, so private fields marked SerializeField and
            // fields of serializable class types stay null, while Unity's serializer fills both.
            foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
                if (field.GetValue(component) != null || field.IsInitOnly) continue;
                Type type = field.FieldType;
                if (type == typeof(string)) field.SetValue(component, "");
                else if (type.IsArray) field.SetValue(component, Array.CreateInstance(type.GetElementType(), 0));
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) field.SetValue(component, Activator.CreateInstance(type));
            }
        }

        internal Component GetComponent(Type type) {
            foreach (Component c in components) {
                if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T GetComponent<T>() {
            foreach (Component c in components) {
                if (c is T t) return t;
            }
            return default(T);
        }

        public T[] GetComponents<T>() {
            List<T> found = new List<T>();
            foreach (Component c in components) {
                if (c is T t) found.Add(t);
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>() {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() {
            List<T> found = new List<T>();
            CollectInChildren(found);
            return found.ToArray();
        }

        void CollectInChildren<T>(List<T> found) {
            if (!activeInHierarchy) return;
            foreach (Component c in components) {
                if (c is T t) found.Add(t);
            }
            foreach (Transform child in transform.children) child.gameObject.CollectInChildren(found);
        }

        public void SendMessage(string methodName) {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver, false);
        }

        public void SendMessage(string methodName, object value) {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver, true);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options) {
            SendMessage(methodName, value, options, true);
        }

        internal bool SendMessage(string methodName, object value, SendMessageOptions options, bool hasValue) {
            bool received = false;
            if (activeInHierarchy) {
                foreach (Component c in components.ToArray()) {
                    if (c is MonoBehaviour && !c.destroyed) received |= Engine.Call(c, methodName, value, hasValue);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver) {
                Console.Error.WriteLine("SendMessage " + methodName + " has no receiver!");
            }
            return received;
        }
    }
}
