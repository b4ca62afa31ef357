// Part of the stand-in for the Unity engine: 2D colliders (world bounds), Physics2D (raycasts and trigger
// messages by the boxes around the shapes) and RaycastHit2D.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        public Vector2 offset { get; set; }

        // The world-space box around the collider's shape.
        public Bounds bounds
        {
            get { return ComputeBounds(); }
        }

        internal virtual Bounds ComputeBounds()
        {
            return BoundsAround(new Vector2[0]);
        }

        // The world box around local points of the shape (offset added; no points: the offset
        // alone), placed by the object's position, rotation and scale (the product of
        // localScale up the parent chain).
        internal Bounds BoundsAround(Vector2[] localPoints)
        {
            Transform t = transform;
            Vector3 scale = new Vector3(1f, 1f, 1f);
            for (Transform p = t; p != null; p = p.parent)
            {
                Vector3 s = p.localScale;
                scale = new Vector3(scale.x * s.x, scale.y * s.y, scale.z * s.z);
            }
            Quaternion rotation = t.rotation;
            Vector3 position = t.position;
            Vector2 off = offset;
            if (localPoints.Length == 0)
                localPoints = new Vector2[] { Vector2.zero };

            float minX = float.PositiveInfinity, minY = float.PositiveInfinity;
            float maxX = float.NegativeInfinity, maxY = float.NegativeInfinity;
            foreach (Vector2 local in localPoints)
            {
                Vector3 scaled = new Vector3((local.x + off.x) * scale.x, (local.y + off.y) * scale.y, 0f);
                Vector3 world = rotation * scaled;
                minX = Math.Min(minX, world.x);
                minY = Math.Min(minY, world.y);
                maxX = Math.Max(maxX, world.x);
                maxY = Math.Max(maxY, world.y);
            }
            return new Bounds(
                new Vector3(position.x + (minX + maxX) * 0.5f, position.y + (minY + maxY) * 0.5f, position.z),
                new Vector3(maxX - minX, maxY - minY, 0f));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        internal override Bounds ComputeBounds()
        {
            float x = size.x * 0.5f;
            float y = size.y * 0.5f;
            return BoundsAround(new Vector2[]
            {
                new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y)
            });
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        private Vector2[] m_Points = new Vector2[0];

        // Host-facing (Unity has it too): the outline in local space. As in Unity, the array is
        // copied when set and when read.
        public Vector2[] points
        {
            get { return (Vector2[])m_Points.Clone(); }
            set { m_Points = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        internal override Bounds ComputeBounds()
        {
            return BoundsAround(m_Points);
        }
    }

    public static class Physics2D
    {
        // The pairs (at least one a trigger) that overlapped in the last frame.
        static readonly List<KeyValuePair<Collider2D, Collider2D>> touching = new List<KeyValuePair<Collider2D, Collider2D>>();

        public static Vector2 gravity { get; } = new Vector2(0f, -9.81f);

        // The nearest enabled collider of an active object in the mask, by the box around its shape.
        // A ray that starts inside a box hits it at distance 0, its normal against the ray.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            RaycastHit2D nearest = default(RaycastHit2D);
            foreach (Collider2D collider in Colliders())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0) continue;
                Bounds b = collider.bounds;
                float enter = 0f, exit = distance;
                Vector2 normal = -dir;
                if (!Slab(origin.x, dir.x, b.min.x, b.max.x, ref enter, ref exit, ref normal, new Vector2(1f, 0f))
                    || !Slab(origin.y, dir.y, b.min.y, b.max.y, ref enter, ref exit, ref normal, new Vector2(0f, 1f)))
                    continue;
                if (!nearest || enter < nearest.distance)
                    nearest = new RaycastHit2D(collider, origin + dir * enter, normal, enter);
            }
            return nearest;
        }

        // Narrows [enter, exit] to where the ray lies between min and max on one axis; the normal
        // is that of the face entered last.
        static bool Slab(float start, float dir, float min, float max, ref float enter, ref float exit, ref Vector2 normal, Vector2 axis)
        {
            if (dir == 0f) return start >= min && start <= max;
            float t1 = (min - start) / dir, t2 = (max - start) / dir;
            if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
            if (t1 > enter)
            {
                enter = t1;
                normal = dir > 0f ? -axis : axis;
            }
            exit = Math.Min(exit, t2);
            return enter <= exit;
        }

        static List<Collider2D> Colliders()
        {
            List<Collider2D> found = new List<Collider2D>();
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c is Collider2D collider && collider.enabled) found.Add(collider);
                }
            }
            return found;
        }

        // Unity's default contact offset: two colliders closer than the sum of theirs touch, so
        // a body resting on a trigger is in it.
        const float ContactOffset = 0.01f;

        static bool Overlap(Bounds a, Bounds b)
        {
            const float gap = 2f * ContactOffset;
            return a.min.x < b.max.x + gap && b.min.x < a.max.x + gap && a.min.y < b.max.y + gap && b.min.y < a.max.y + gap;
        }

        // Once a frame: OnTriggerEnter2D, OnTriggerStay2D and OnTriggerExit2D to both sides of each
        // overlapping pair of which at least one is a trigger.
        internal static void SendTriggerMessages()
        {
            List<Collider2D> colliders = Colliders();
            List<KeyValuePair<Collider2D, Collider2D>> now = new List<KeyValuePair<Collider2D, Collider2D>>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && Overlap(a.bounds, b.bounds))
                        now.Add(new KeyValuePair<Collider2D, Collider2D>(a, b));
                }
            }
            List<KeyValuePair<Collider2D, Collider2D>> before = new List<KeyValuePair<Collider2D, Collider2D>>(touching);
            touching.Clear();
            touching.AddRange(now);
            foreach (KeyValuePair<Collider2D, Collider2D> pair in now)
            {
                string message = before.Exists(p => Same(p, pair)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                Send(pair.Key, message, pair.Value);
                Send(pair.Value, message, pair.Key);
            }
            foreach (KeyValuePair<Collider2D, Collider2D> pair in before)
            {
                if (now.Exists(p => Same(p, pair))) continue;
                Send(pair.Key, "OnTriggerExit2D", pair.Value);
                Send(pair.Value, "OnTriggerExit2D", pair.Key);
            }
        }

        static bool Same(KeyValuePair<Collider2D, Collider2D> a, KeyValuePair<Collider2D, Collider2D> b)
        {
            return ReferenceEquals(a.Key, b.Key) && ReferenceEquals(a.Value, b.Value);
        }

        static void Send(Collider2D to, string message, Collider2D other)
        {
            if (to.destroyed || to.gameObject.destroyed) return;
            foreach (Component c in to.gameObject.components.ToArray())
            {
                if (c is MonoBehaviour b && !b.destroyed && b.awakened) Engine.Call(b, message, other, true);
            }
        }

        internal static void Reset()
        {
            touching.Clear();
        }
    }

    public struct RaycastHit2D
    {
        private readonly Collider2D m_Collider;
        private readonly Vector2 m_Point;
        private readonly Vector2 m_Normal;
        private readonly float m_Distance;

        internal RaycastHit2D(Collider2D collider, Vector2 point, Vector2 normal, float distance)
        {
            m_Collider = collider;
            m_Point = point;
            m_Normal = normal;
            m_Distance = distance;
        }

        public Collider2D collider
        {
            get { return m_Collider; }
        }

        public float distance
        {
            get { return m_Distance; }
        }

        public Vector2 normal
        {
            get { return m_Normal; }
        }

        public Vector2 point
        {
            get { return m_Point; }
        }

        public Transform transform
        {
            get { return m_Collider != null ? m_Collider.transform : null; }
        }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }
}
