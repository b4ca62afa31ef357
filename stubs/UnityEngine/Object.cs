// Stand-in for the Unity engine: Object, the base of every engine object (fake null, Destroy, Instantiate, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    /// <summary>
    /// Gives engine objects Unity-style null: a destroyed object compares equal to null and
    /// converts to false, though the reference still exists. Destroy only queues the object with a
    /// due time, and FindObjectsOfType walks the live, active objects and their components.
    /// Instantiate deep-copies a GameObject tree, recording each source object against its copy,
    /// then rewrites the copied components' fields so that references into the source tree point at
    /// the copies. A copy without a parent becomes a root of the active scene, and every copy is
    /// activated before it is returned.
    /// </summary>
    public class Object {
        internal bool destroyed;
        string objectName;

        public string name {
            get { return this is Component c ? c.gameObject.name : objectName; }
            set { if (this is Component c) c.gameObject.name = value; else objectName = value; }
        }

        public override string ToString() {
            return name + " (" + GetType().Name + ")";
        }

        static bool IsNull(Object o) {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b) {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) {
            return !(a == b);
        }

        public static implicit operator bool(Object o) {
            return !IsNull(o);
        }

        public override bool Equals(object other) {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }

        internal Object CloneShallow() {
            return (Object)MemberwiseClone();
        }

        public static void Destroy(Object obj) {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t) {
            if (!IsNull(obj)) Engine.pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        public static void DontDestroyOnLoad(Object target) {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go) go.transform.Root.gameObject.sceneName = Engine.DontDestroyOnLoadScene;
        }

        public static T FindObjectOfType<T>() where T : Object {
            T[] found = FindObjectsOfType<T>();
            return found.Length > 0 ? found[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object {
            List<T> found = new List<T>();
            foreach (GameObject go in Engine.LiveObjects()) {
                if (!go.activeInHierarchy) continue;
                if (go is T g) found.Add(g);
                foreach (Component c in go.components) {
                    if (c is T t) found.Add(t);
                }
            }
            return found.ToArray();
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
            return Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object {
            return (T)Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object {
            return (T)Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
            return (T)Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object {
            return (T)Clone(original, parent, true, position, rotation);
        }

        static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation) {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original is Component c ? c.gameObject : original as GameObject;
            if (source == null) {
                Object copy = original.CloneShallow();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map) {
                if (pair.Value is Component component && !(component is Transform)) CopyFields(component, map);
            }
            Transform t = clone.transform;
            if (parent == null) {
                clone.sceneName = Engine.activeScene;
                Engine.roots.Add(clone);
                if (!placed) {
                    position = source.transform.position;
                    rotation = source.transform.rotation;
                }
            } else {
                t.parent = parent;
                parent.children.Add(t);
            }
            if (placed) {
                t.position = position;
                t.rotation = rotation;
            }
            Engine.Activate(clone);
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map) {
            GameObject go = new GameObject(source.name, false);
            go.activeSelf = source.activeSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component component in source.components) {
                if (component is Transform) continue;
                Component copy = (Component)component.CloneShallow();
                copy.Reset(go);
                go.components.Add(copy);
                map[component] = copy;
            }
            foreach (Transform child in source.transform.children) {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parent = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }

        static void CopyFields(Component component, Dictionary<Object, Object> map) {
            for (Type type = component.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType) {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    field.SetValue(component, CopyValue(field.GetValue(component), map));
                }
            }
        }

        // Lists, arrays, dictionaries and serializable classes are copied; references into the copied
        // hierarchy point at the copy, all others keep their target.
        static object CopyValue(object value, Dictionary<Object, Object> map) {
            if (value == null || value is string || value is Delegate || value.GetType().IsValueType) return value;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type type = value.GetType();
            if (value is Array array) {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list) {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (value is IDictionary dictionary) {
                IDictionary copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry entry in dictionary) copy[CopyValue(entry.Key, map)] = CopyValue(entry.Value, map);
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false)) {
                object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType) {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        field.SetValue(copy, CopyValue(field.GetValue(copy), map));
                    }
                }
                return copy;
            }
            return value;
        }
    }
}
