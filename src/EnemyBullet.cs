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

    /// <summary>
    /// Direction must be set by SetBulletDirection before Start, i.e. in the same frame as
    /// Instantiate, or the bullet stays still.
    /// </summary>
    private void Start() => this.velocity = this.direction * this.moveSpeed;

    public virtual void Update()
    {
        if (this.useGravity)
        {
            // Same split-half integration as the enemies: half the gravity before the move, half
            // after.
            this.velocity.x = Mathf.MoveTowards(this.velocity.x, 0.0f, Physics2D.gravity.x * Time.deltaTime / 2f);
            this.velocity.y += Physics2D.gravity.y * Time.deltaTime / 2f;
        }
        this.transform.position += (Vector3)(this.velocity * Time.deltaTime);
        if (this.useGravity)
        {
            this.velocity.x = Mathf.MoveTowards(this.velocity.x, 0.0f, Physics2D.gravity.x * Time.deltaTime / 2f);
            this.velocity.y += Physics2D.gravity.y * Time.deltaTime / 2f;
        }
        // Ray length is one frame of travel plus 0.1 so fast bullets do not skip past thin
        // colliders; it follows direction, not the bent velocity of gravity bullets.
        RaycastHit2D raycastHit2D1 = Physics2D.Raycast((Vector2)this.transform.position, this.direction, this.moveSpeed * Time.deltaTime + 0.1f, (int)this.mainCollisionMask);
        Debug.DrawRay(this.transform.position, (Vector3)(this.velocity * Time.deltaTime), Color.red);
        if ((bool)raycastHit2D1)
            this.ProcessHit(raycastHit2D1);
        else
        {
            // Extra rays use their own masks and the first hit wins.
            foreach (BulletExtraRaycast extraRaycast in this.playerBulletExtraRaycasts)
            {
                RaycastHit2D raycastHit2D2 = Physics2D.Raycast((Vector2)(this.transform.position + new Vector3(extraRaycast.originPositionOffset.x, extraRaycast.originPositionOffset.y, 0.0f)), this.direction, this.moveSpeed * Time.deltaTime + 0.1f, (int)extraRaycast.extraRaycastCollisionsMask);
                Debug.DrawRay(this.transform.position + new Vector3(extraRaycast.originPositionOffset.x, extraRaycast.originPositionOffset.y, 0.0f), (Vector3)(this.velocity * Time.deltaTime), Color.red);
                if ((bool)raycastHit2D2)
                {
                    this.ProcessHit(raycastHit2D2);
                    break;
                }
            }
        }
    }

    public void SetBulletDirection(Vector2 _direction) => this.direction = _direction;

    protected void ProcessHit(RaycastHit2D hit)
    {
        this.impactPosition = hit.point;
        if (((Component)hit.collider).gameObject.CompareTag("Player") && this.hurtPlayer)
        {
            // Stored before the message so the player's Hit handler can read the push direction.
            Player.hitDirection = this.velocity;
            ((Component)hit.collider).gameObject.SendMessage("Hit", (object)this.impactPosition, SendMessageOptions.DontRequireReceiver);
        }
        else if (((Component)hit.collider).gameObject.CompareTag("Companion"))
            ((Component)hit.collider).gameObject.SendMessage("Hit", (object)1, SendMessageOptions.DontRequireReceiver);
        if ((bool)(UnityEngine.Object)this.bulletImpactPrefab)
        {
            // A zero hit point is treated as unset and replaced by the bullet position.
            if ((Vector2)this.impactPosition == Vector2.zero)
                this.impactPosition = (Vector2)this.transform.position;
            // Snapped to the pixel grid so the effect lines up with pixel art.
            this.impactPosition = (Vector2)new Vector3(PixelArtUtils.NearestPoint(this.impactPosition.x), PixelArtUtils.NearestPoint(this.impactPosition.y));
            GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.bulletImpactPrefab, (Vector3)this.impactPosition, Quaternion.identity);
            if (this.rotateBulletImpact)
                gameObject.transform.rotation = Quaternion.FromToRotation(Vector3.left, (Vector3)hit.normal);
        }
        UnityEngine.Object.Destroy((UnityEngine.Object)((Component)this).gameObject);
    }

    /// <summary>
    /// For removal without a hit; the effect spawns unrotated.
    /// </summary>
    public void Destroy()
    {
        if ((bool)(UnityEngine.Object)this.bulletImpactPrefab)
        {
            if ((Vector2)this.impactPosition == Vector2.zero)
                this.impactPosition = (Vector2)this.transform.position;
            this.impactPosition = (Vector2)new Vector3(PixelArtUtils.NearestPoint(this.impactPosition.x), PixelArtUtils.NearestPoint(this.impactPosition.y));
            GameObject original = this.bulletImpactPrefab;
            Vector3 position = (Vector3)this.impactPosition;
            Quaternion identity = Quaternion.identity;
            UnityEngine.Object.Instantiate<GameObject>(original, position, identity);
        }
        UnityEngine.Object.Destroy((UnityEngine.Object)((Component)this).gameObject);
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        // Leaving the Activator area means off the play area.
        if (!((Component)collision).CompareTag("Activator"))
            return;
        UnityEngine.Object.Destroy((UnityEngine.Object)((Component)this).gameObject);
    }
}
