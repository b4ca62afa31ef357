using UnityEngine;

/// <summary>
/// Keeps this object's PolygonCollider2D fitted to the box of its current sprite. The shape is
/// rebuilt only when the sprite changes.
/// </summary>
public class UpdatePolygonCollider2DSpriteShape : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    private PolygonCollider2D polygonCollider2D;
    private Sprite currentSprite;

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        polygonCollider2D = GetComponent<PolygonCollider2D>();
    }

    private void LateUpdate()
    {
        if (spriteRenderer && polygonCollider2D && spriteRenderer.sprite != currentSprite)
        {
            currentSprite = spriteRenderer.sprite;

            if (currentSprite)
            {
                // The sprite's bounds are in local space, like the collider's points.
                Bounds bounds = currentSprite.bounds;
                polygonCollider2D.points = new Vector2[]
                {
                    new Vector2(bounds.min.x, bounds.min.y),
                    new Vector2(bounds.min.x, bounds.max.y),
                    new Vector2(bounds.max.x, bounds.max.y),
                    new Vector2(bounds.max.x, bounds.min.y)
                };
            }
        }
    }
}
