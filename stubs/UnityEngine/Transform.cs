// Stand-in for the Unity engine: Transform, the position, rotation and scale of an object within its parents.
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>
    /// Keeps a local pose per transform and derives world values by walking up the parents;
    /// SetParent keeps the world pose, moves the object between a child list and the scene roots,
    /// and activates or deactivates it when that changes.
    /// </summary>
    public class Transform : Component {
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// Only the engine can set parent in this stub, unlike Unity, where assigning it is public
        /// and reparents the object.
        /// </summary>
        public Transform parent { get; internal set; }
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

        internal Transform Root {
            get { return parent == null ? this : parent.Root; }
        }

        public int childCount {
            get { return children.Count; }
        }

        public Transform GetChild(int index) {
            return children[index];
        }

        public Vector3 position {
            get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
            set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 eulerAngles {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        internal Vector3 lossyScale {
            get { return parent == null ? localScale : Scale(parent.lossyScale, localScale); }
        }

        static Vector3 Scale(Vector3 a, Vector3 b) {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        static float Divide(float a, float b) {
            return b == 0f ? 0f : a / b;
        }

        internal Vector3 TransformPoint(Vector3 point) {
            Vector3 p = localRotation * Scale(localScale, point) + localPosition;
            return parent == null ? p : parent.TransformPoint(p);
        }

        internal Vector3 InverseTransformPoint(Vector3 point) {
            Vector3 p = (parent == null ? point : parent.InverseTransformPoint(point)) - localPosition;
            p = Quaternion.Inverse(localRotation) * p;
            return new Vector3(Divide(p.x, localScale.x), Divide(p.y, localScale.y), Divide(p.z, localScale.z));
        }

        public void Translate(Vector3 translation) {
            position = position + rotation * translation;
        }

        public void Rotate(Vector3 eulers) {
            localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
        }

        public void Rotate(Vector3 axis, float angle) {
            localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
        }

        /// <summary>Keeps the world position, rotation and scale, as Unity's SetParent does.</summary>
        public void SetParent(Transform newParent) {
            if (newParent == parent) return;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = gameObject.isLive && gameObject.activeInHierarchy;
            if (parent != null) parent.children.Remove(this);
            else Engine.roots.Remove(gameObject);
            parent = newParent;
            if (parent != null) {
                parent.children.Add(this);
            } else {
                gameObject.sceneName = Engine.activeScene;
                Engine.roots.Add(gameObject);
            }
            position = worldPosition;
            rotation = worldRotation;
            Vector3 parentScale = parent == null ? new Vector3(1f, 1f, 1f) : parent.lossyScale;
            localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            bool isActive = gameObject.isLive && gameObject.activeInHierarchy;
            if (isActive && !wasActive) Engine.Activate(gameObject);
            if (wasActive && !isActive) Engine.Deactivate(gameObject);
        }
    }
}
