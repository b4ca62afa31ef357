/*
 * Moves an enemy projectile in a straight line, or an arc when gravity is on, and ends it on the
 * first collider found ahead. Start turns the direction set through SetBulletDirection into a
 * velocity, so callers set the direction right after Instantiate, before Start runs. Each Update
 * advances the bullet, casts a short ray along its direction and, if that misses, the extra rays
 * in order, and ProcessHit handles the first hit. ProcessHit and Destroy both spawn an impact
 * effect snapped to the pixel grid and remove the bullet.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyBullet : MonoBehaviour
{
    [HeaderAttribute("Movement Settings")]
    public float moveSpeed = 12.5f;
    [HeaderAttribute("Collision Detection Settings")]
    public LayerMask mainCollisionMask;
    [SerializeField]
    private bool useGravity;
    public bool rotateBulletImpact = true;
    [HeaderAttribute("Bullet Impact Settings")]
    public GameObject bulletImpactPrefab;
    public List<BulletExtraRaycast> playerBulletExtraRaycasts = new List<BulletExtraRaycast>();
    protected Vector2 direction;
    protected Vector2 velocity;
    private Vector2 impactPosition;
    [HeaderAttribute("Other Settings")]
    public bool hurtPlayer = true;

    private void Start() => this.velocity = this.direction * this.moveSpeed;

    public virtual void Update()
    {
        if (this.useGravity)
        {
            // Gravity is applied in half-steps before and after the move; the x part eases
            // velocity toward zero by the size of Physics2D.gravity.x.
            this.velocity.x = Mathf.MoveTowards(this.velocity.x, 0.0f, Physics2D.gravity.x * Time.deltaTime / 2f);
            this.velocity.y += Physics2D.gravity.y * Time.deltaTime / 2f;
        }
        this.transform.position += (Vector3)(this.velocity * Time.deltaTime);
        if (this.useGravity)
        {
            this.velocity.x = Mathf.MoveTowards(this.velocity.x, 0.0f, Physics2D.gravity.x * Time.deltaTime / 2f);
            this.velocity.y += Physics2D.gravity.y * Time.deltaTime / 2f;
        }
        // The ray follows the set direction, not the current velocity, and reaches one frame of
        // straight travel plus 0.1.
        RaycastHit2D hit = Physics2D.Raycast(this.transform.position, this.direction, this.moveSpeed * Time.deltaTime + 0.1f, this.mainCollisionMask);
        Debug.DrawRay(this.transform.position, this.velocity * Time.deltaTime, Color.red);
        if (hit)
            this.ProcessHit(hit);
        else
        {
            // Extra rays are only cast when the main ray misses, and the first extra hit ends the
            // loop.
            foreach (BulletExtraRaycast extraRaycast in this.playerBulletExtraRaycasts)
            {
                RaycastHit2D extraHit = Physics2D.Raycast(this.transform.position + new Vector3(extraRaycast.originPositionOffset.x, extraRaycast.originPositionOffset.y, 0.0f), this.direction, this.moveSpeed * Time.deltaTime + 0.1f, extraRaycast.extraRaycastCollisionsMask);
                Debug.DrawRay(this.transform.position + new Vector3(extraRaycast.originPositionOffset.x, extraRaycast.originPositionOffset.y, 0.0f), this.velocity * Time.deltaTime, Color.red);
                if (extraHit)
                {
                    this.ProcessHit(extraHit);
                    break;
                }
            }
        }
    }

    public void SetBulletDirection(Vector2 _direction) => this.direction = _direction;

    protected void ProcessHit(RaycastHit2D hit)
    {
        this.impactPosition = hit.point;
        if (hit.collider.gameObject.CompareTag("Player") && this.hurtPlayer)
        {
            // The bullet's velocity is stored in the static Player.hitDirection before the player
            // receives Hit with the impact point; a companion gets Hit with 1 instead.
            Player.hitDirection = this.velocity;
            hit.collider.gameObject.SendMessage("Hit", this.impactPosition, SendMessageOptions.DontRequireReceiver);
        }
        else if (hit.collider.gameObject.CompareTag("Companion"))
            hit.collider.gameObject.SendMessage("Hit", 1, SendMessageOptions.DontRequireReceiver);
        if (this.bulletImpactPrefab)
        {
            // A hit exactly at the origin falls back to the bullet's own position, and the point
            // is then rounded through PixelArtUtils.NearestPoint.
            if (this.impactPosition == Vector2.zero)
                this.impactPosition = this.transform.position;
            this.impactPosition = new Vector2(PixelArtUtils.NearestPoint(this.impactPosition.x), PixelArtUtils.NearestPoint(this.impactPosition.y));
            GameObject bulletImpact = Object.Instantiate(this.bulletImpactPrefab, this.impactPosition, Quaternion.identity);
            if (this.rotateBulletImpact)
                bulletImpact.transform.rotation = Quaternion.FromToRotation(Vector3.left, hit.normal);
        }
        Object.Destroy(this.gameObject);
    }

    /// <summary>
    /// Ends the bullet without a hit: the impact spawns at its position unless an earlier hit point
    /// was recorded, and it is not rotated.
    /// </summary>
    public void Destroy()
    {
        if (this.bulletImpactPrefab)
        {
            if (this.impactPosition == Vector2.zero)
                this.impactPosition = this.transform.position;
            this.impactPosition = new Vector2(PixelArtUtils.NearestPoint(this.impactPosition.x), PixelArtUtils.NearestPoint(this.impactPosition.y));
            Object.Instantiate(this.bulletImpactPrefab, this.impactPosition, Quaternion.identity);
        }
        Object.Destroy(this.gameObject);
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        // Leaving a trigger tagged Activator removes the bullet with no impact effect.
        if (!collision.CompareTag("Activator"))
            return;
        Object.Destroy(this.gameObject);
    }
}
