// Part of the stand-in for the Unity engine: 2D colliders (world bounds), Physics2D and RaycastHit2D.
using System;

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
        public static Vector2 gravity { get; } = new Vector2(0f, -9.81f);

        // Not yet implemented: finds nothing.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            return default(RaycastHit2D);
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
