/*
 * Moves a projectile in a straight line every frame and raycasts ahead to find what it is about to
 * hit. The direction must be given through SetBulletDirection before Start runs, because Start
 * fixes the velocity once from it. On a hit, ProcessHit chooses between a ricochet and damage,
 * spawns an impact effect, and destroys the bullet unless it ricocheted. A ricocheted bullet stops
 * raycasting and flies on until it leaves a trigger tagged "Activator".
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Describes one additional ray, cast from the bullet's position shifted by originPositionOffset
/// and testing only the layers in extraRaycastCollisionsMask.
/// </summary>
[System.Serializable]
public class BulletExtraRaycast
{
    public LayerMask extraRaycastCollisionsMask;
    public Vector2 originPositionOffset;
}

public class PlayerBullet : MonoBehaviour
{
    public enum BulletType
    {
        Type1,
        Type2,
        Type3,
        Type4
    }

    public BulletType bulletType;

    [Header("Movement Settings")]
    public float moveSpeed = 25;

    public bool rotateBulletImpact = true;

    [Header("Collision Detection Settings")]
    public LayerMask mainCollisionMask;

    public List<BulletExtraRaycast> playerBulletExtraRaycasts = new List<BulletExtraRaycast>();

    [Header("Bullet Impact Settings")]
    public GameObject bulletImpactPrefab;

    /// <summary>
    /// Set only by Ricochet and never cleared. Once true, Update casts no more rays, and ProcessHit
    /// neither sends Hit nor destroys the bullet.
    /// </summary>
    private bool ricochet;

    private SpriteRenderer spriteRenderer;
    private Vector2 direction;
    private Vector2 velocity;
    private Vector2 impactPosition;

    private void Start()
    {
        // The velocity is computed only here, so a later SetBulletDirection call changes the ray
        // direction but not the motion.
        velocity = direction * moveSpeed;

        if (bulletType == BulletType.Type3)
        {
            spriteRenderer = GetComponent<SpriteRenderer>();

            if (spriteRenderer)
            {
                spriteRenderer.flipX = velocity.x < 0;
            }
        }
    }

    private void Update()
    {
        // The bullet moves before the ray check, so each ray starts from this frame's new
        // position.
        transform.Translate(velocity * Time.deltaTime);

        if (!ricochet)
        {
            // The ray covers one frame of travel plus 0.1 units. For example, 25 × 1/60 s + 0.1 ≈
            // 0.517 units, so a surface the bullet will reach by the next frame is found before
            // the bullet passes through it.
            RaycastHit2D raycastHit = Physics2D.Raycast(transform.position, direction, moveSpeed * Time.deltaTime + .1f, mainCollisionMask);
            Debug.DrawRay(transform.position, velocity * Time.deltaTime, Color.red);

            if (raycastHit)
            {
                ProcessHit(raycastHit);
            }
            else
            {
                // Extra rays are tried only when the main ray finds nothing, in list order; the
                // first one that hits is processed and the rest are skipped.
                foreach (BulletExtraRaycast bulletExtraRaycast in playerBulletExtraRaycasts)
                {
                    raycastHit = Physics2D.Raycast(transform.position + new Vector3(bulletExtraRaycast.originPositionOffset.x, bulletExtraRaycast.originPositionOffset.y, 0f), direction, moveSpeed * Time.deltaTime + .1f, bulletExtraRaycast.extraRaycastCollisionsMask);
                    Debug.DrawRay(transform.position + new Vector3(bulletExtraRaycast.originPositionOffset.x, bulletExtraRaycast.originPositionOffset.y, 0f), velocity * Time.deltaTime, Color.red);

                    if (raycastHit)
                    {
                        ProcessHit(raycastHit);
                        break;
                    }
                }
            }
        }
    }

    public void SetBulletDirection(Vector2 _direction)
    {
        direction = _direction;
    }

    void ProcessHit(RaycastHit2D hit)
    {
        // The hit point is stored first, because Ricochet reads it to decide which side a vertical
        // shot bounces toward.
        impactPosition = hit.point;

        // The name is tested, not the tag: any collider whose object name contains "Shield"
        // deflects the bullet.
        if (hit.collider.gameObject.name.Contains("Shield"))
        {
            Ricochet();
        }
        else if (hit.collider.gameObject.name.Contains("Boss"))
        {
            // A boss deflects the bullet only when it has BossCanTakeDamage and that component
            // reports false; a boss without the component is damaged normally.
            BossCanTakeDamage bossCanTakeDamage = hit.collider.GetComponent<BossCanTakeDamage>();

            if (bossCanTakeDamage && !bossCanTakeDamage.CanTakeDamage())
            {
                Ricochet();
            }
        }

        // Damage of 1 goes only to objects tagged Boss, Enemy or Destructible Door, and only if
        // the hit did not just set ricochet.
        if (hit.collider.gameObject.CompareTag("Boss") || hit.collider.gameObject.CompareTag("Enemy") || hit.collider.gameObject.CompareTag("Destructible Door"))
        {
            if (!ricochet)
            {
                hit.collider.gameObject.SendMessage("Hit", 1, SendMessageOptions.DontRequireReceiver);
            }
        }

        if (bulletImpactPrefab)
        {
            // A hit point exactly at the world origin is treated as absent and replaced by the
            // bullet's own position.
            if (impactPosition == Vector2.zero)
            {
                impactPosition = transform.position;
            }

            impactPosition = new Vector3(PixelArtUtils.NearestPoint(impactPosition.x), PixelArtUtils.NearestPoint(impactPosition.y), 0);

            GameObject bulletImpactInstance = Instantiate(bulletImpactPrefab, impactPosition, Quaternion.identity);

            if (rotateBulletImpact)
            {
                // Turns the effect's left axis onto the surface normal. For example, a normal of
                // (1, 0) from a wall facing right gives a 180° turn.
                bulletImpactInstance.transform.rotation = Quaternion.FromToRotation(Vector3.left, hit.normal);
            }
        }

        // A ricocheting bullet survives the hit and keeps flying with its new velocity.
        if (ricochet)
        {
            return;
        }

        Destroy(gameObject);
    }

    /// <summary>
    /// Reverses both velocity components; a zero component is filled from the other one instead, so
    /// a straight shot bounces off diagonally. For example, (25, 0) becomes (-25, 25), and (0, 25)
    /// becomes (±25, -25), with the sign of x pointing away from the player's side of the impact
    /// point.
    /// </summary>
    void Ricochet()
    {
        if (velocity.x == 0)
        {
            velocity.x = Player.instance.transform.position.x < impactPosition.x ? Mathf.Abs(velocity.y) : -Mathf.Abs(velocity.y);
        }
        else
        {
            velocity.x = -velocity.x;
        }

        if (velocity.y == 0)
        {
            velocity.y = Mathf.Abs(velocity.x);
        }
        else
        {
            velocity.y = -velocity.y;
        }

        if (bulletType == BulletType.Type3)
        {
            if (spriteRenderer)
            {
                spriteRenderer.flipX = velocity.x < 0;
            }
        }

        ricochet = true;
    }

    /// <summary>
    /// Within this class, this is the only way a ricocheted bullet is removed.
    /// </summary>
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Activator"))
        {
            Destroy(gameObject);
        }
    }
}
