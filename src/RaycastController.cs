/*
 * Holds the shared geometry for ray-based collision checks. It finds a BoxCollider2D, places ray
 * origins at the four corners of that box shrunk by skinWidth, and works out how many rays each
 * side gets and how far apart they are. Awake must find the collider before Start computes the
 * spacing. UpdateRaycastOrigins reads the live bounds, so the origins follow the collider only
 * when it is called again, while the spacing is computed once in Start.
 */
using UnityEngine;

public class RaycastController : MonoBehaviour
{
    /// <summary>
    /// Rays start this far inside the box, so they still start inside a surface the box is
    /// touching.
    /// </summary>
    public const float skinWidth = .015f;

    [HideInInspector]
    public int horizontalRayCount;
    [HideInInspector]
    public int verticalRayCount;

    [HideInInspector]
    public float horizontalRaySpacing;
    [HideInInspector]
    public float verticalRaySpacing;

    public float distanceBetweenHorizontalRays = .25f;
    public float distanceBetweenVerticalRays = .25f;

    public BoxCollider2D boxCollider2d;
    public RaycastOrigins raycastOrigins;

    public LayerMask collisionMask;

    /// <summary>
    /// An inspector-assigned collider is kept; otherwise one on this object is used, and failing
    /// that, one on a child.
    /// </summary>
    public virtual void Awake()
    {
        if (!boxCollider2d)
        {
            boxCollider2d = GetComponent<BoxCollider2D>();
        }

        if (!boxCollider2d)
        {
            boxCollider2d = GetComponentInChildren<BoxCollider2D>();
        }
    }

    public virtual void Start()
    {
        CalculateRaySpacing();
    }

    public struct RaycastOrigins
    {
        public Vector2 topLeft;
        public Vector2 topRight;
        public Vector2 bottomLeft;
        public Vector2 bottomRight;
    }

    public void UpdateRaycastOrigins()
    {
        Bounds bounds = boxCollider2d.bounds;
        // Expanding by -2 × skinWidth pulls each side in by skinWidth; for example, a 1 × 1 box
        // becomes 0.97 × 0.97.
        bounds.Expand(skinWidth * -2);

        raycastOrigins.bottomLeft = new Vector2(bounds.min.x, bounds.min.y);
        raycastOrigins.bottomRight = new Vector2(bounds.max.x, bounds.min.y);
        raycastOrigins.topLeft = new Vector2(bounds.min.x, bounds.max.y);
        raycastOrigins.topRight = new Vector2(bounds.max.x, bounds.max.y);
    }

    public void CalculateRaySpacing()
    {
        Bounds bounds = boxCollider2d.bounds;
        bounds.Expand(skinWidth * -2);

        float boundsWidth = bounds.size.x;
        float boundsHeight = bounds.size.y;

        // Counts are rounded from size divided by spacing. For example, a height of 0.97 at 0.25
        // gives 4 rays, spaced 0.97 / 3 ≈ 0.32 apart. A small side still gets one ray at each
        // corner, as a count of 1 would divide by zero.
        horizontalRayCount = Mathf.Max(2, Mathf.RoundToInt(boundsHeight / distanceBetweenHorizontalRays));
        verticalRayCount = Mathf.Max(2, Mathf.RoundToInt(boundsWidth / distanceBetweenVerticalRays));

        // Spacing is measured on the shrunk box, so the first and last rays of each side sit
        // exactly on its corners.
        horizontalRaySpacing = bounds.size.y / (horizontalRayCount - 1);
        verticalRaySpacing = bounds.size.x / (verticalRayCount - 1);
    }
}
