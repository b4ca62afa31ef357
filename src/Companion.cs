/*
 * Drives a cat or chicken companion that trails a target, fires bullets and keeps health shared
 * across scenes. Update lerps toward targetTransform, mirrors the player's facing, and blinks the
 * sprite while recovering from a hit. Hit lowers the static healthCount and updates the HUD, then
 * either starts recovery or calls Die. Die clears Player.companionActive and then, by death type,
 * either spawns a death effect and destroys at once, or freezes the companion in the death
 * material and destroys it two seconds later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Companion : MonoBehaviour
{
	public enum CompanionType { Cat, Chicken };
	public CompanionType companionType;

    [HideInInspector]
	public Player player;

    [HideInInspector]
	public Transform targetTransform;

	public float moveSpeed = 5f;

	public Transform rendererTranform;
	public SpriteRenderer spriteRenderer;

	public PlayerBullet companionBulletPrefab;
	public Vector3 bulletSpawnPositionOffset;

    [Header("Damage Control")]
    public bool recovering;
    public float timeToRecover = 1f;
    private float recoverTimeLeft;

    [Header("Health Control")]
    public int maxHealthCount = 4;
    /// <summary>
    /// Static, so it survives scene loads and is shared by every Companion. Zero means no stored
    /// health, and Start refills it.
    /// </summary>
    public static int healthCount;
    public static int healthCountRestart;

	[Header("Blink control")]
    private float timeBetweenBlinks = 0.1f;
    private float timeForNextBlink;

	private Material defaultMaterial;
    public Material flashMaterial;
    public Material deathMaterial;
 
    public GameObject companionDeathPrefab;   

    private void Start()
    {
		if (spriteRenderer)
		{
			// Cached so StopFlash can restore the original material.
			defaultMaterial = spriteRenderer.material;
		}

        string sceneName = SceneManager.GetActiveScene().name;

		// Health is full on Level_02 and on scenes whose characters 8–10 are "_01", such as
		// "Level_03_01". Elsewhere, and on shorter names, it carries over.
		if (sceneName == "Level_02" || (sceneName.Length >= 11 && sceneName.Substring(0, 6) == "Level_" && sceneName.Substring(8, 3) == "_01"))
        {
            healthCount = maxHealthCount;
        }
        else
        {
            // Zero after a death or on first load. A companion arriving with health left keeps it.
            if (healthCount == 0)
            {
                healthCount = maxHealthCount;
            }
        }

        if (HudController.instance)
        {
            HudController.instance.SetCompanionHealth(healthCount, maxHealthCount);
        }
    }

	private void Update()
	{
		if (targetTransform)
		{
            // With moveSpeed 5, about 8% of the gap closes per frame at 60 fps, so the companion
            // trails behind.
            transform.position = Vector3.Lerp(transform.position, targetTransform.position, moveSpeed * Time.deltaTime);

            if (player)
            {
                // The whole object is mirrored from player.flipX. Attack reads this sign to aim.
                transform.localScale = player.flipX ? new Vector3(-1, 1, 1) : new Vector3(1, 1, 1);
            }
		}

        if (recovering)
        {
            recoverTimeLeft -= Time.deltaTime;

            if (recoverTimeLeft <= 0)
            {
                recovering = false;
                recoverTimeLeft = 0;
            }

            // Accumulated time keeps its remainder: 0.12 s toggles once and keeps 0.02 s.
            timeForNextBlink += Time.deltaTime;
            if (timeForNextBlink >= timeBetweenBlinks)
            {
                timeForNextBlink -= timeBetweenBlinks;

                spriteRenderer.enabled = !spriteRenderer.enabled;
            }
        }
        else
        {
            // Ensures recovery never ends with the sprite hidden.
            if (!spriteRenderer.enabled)
            {
                spriteRenderer.enabled = true;
                timeForNextBlink = 0;
            }
        }
	}

	public void Attack()
	{
		if (companionBulletPrefab)
		{
			Vector3 bulletPositionOffset = bulletSpawnPositionOffset;
			// A negative scale means facing left, so the offset's x is mirrored.
			if (transform.localScale.x < 0)
			{
				bulletPositionOffset.x = -bulletPositionOffset.x;
			}

			PlayerBullet playerBullet = Instantiate(companionBulletPrefab, rendererTranform.position + bulletPositionOffset, Quaternion.identity);
			if (companionType == CompanionType.Cat)
			{
				// Cat shots go diagonally down: 335° points 25° below right and 205° points 25°
				// below left.
				playerBullet.SetBulletDirection(Quaternion.AngleAxis(transform.localScale.x > 0 ? 335 : 205, Vector3.forward) * Vector3.right);
			}
			else if (companionType == CompanionType.Chicken)
			{
				playerBullet.SetBulletDirection(transform.localScale.x < 0 ? Vector2.left : Vector2.right);
			}
		}
	}

    public void Hit()
    {
        // Calls during recovery are ignored, so repeated hits cost at most one health per
        // timeToRecover seconds.
        if (!recovering)
        {
            healthCount--;

            if (HudController.instance)
            {
                HudController.instance.SetCompanionHealth(healthCount, maxHealthCount);
            }

            if (healthCount > 0)
            {
                recovering = true;
                recoverTimeLeft = timeToRecover;
            }
            else
            {
                CompanionDieArgs companionDieArgs = new CompanionDieArgs();
                companionDieArgs.deathType = Globals.DeathType.Normal;
                Die(companionDieArgs);
            }
        }
    }

    void Flash()
    {
        if (spriteRenderer && flashMaterial)
        {
            spriteRenderer.material = flashMaterial;

            Invoke("StopFlash", 0.05f);
        }
    }

    void StopFlash()
    {
        if (spriteRenderer && defaultMaterial)
        {
            spriteRenderer.material = defaultMaterial;
        }
    }

    public void Die(CompanionDieArgs companionDieArgs)
    {
        // Zeroed on every death, so the next Start refills it.
        healthCount = 0;

        Player.companionActive = false;

        switch (companionDieArgs.deathType)
        {
            case Globals.DeathType.Normal:

                if (companionDeathPrefab)
                {
                    Instantiate(companionDeathPrefab, transform.position, Quaternion.identity);
                }

                Destroy(gameObject);
                break;

            case Globals.DeathType.LaserCannon:

                // Frozen in place instead of removed: animation, collider and sine motion stop,
                // and the death material shows on the Effects layer for 2 s.
                if (spriteRenderer && deathMaterial)
                {
                    spriteRenderer.material = deathMaterial;
                    spriteRenderer.sortingLayerName = "Effects";
                }

                Animator animator = GetComponentInChildren<Animator>();
                if (animator)
                {
                    animator.enabled = false;
                }

                PolygonCollider2D polygonCollider2D = GetComponentInChildren<PolygonCollider2D>();
                if (polygonCollider2D)
                {
                    polygonCollider2D.enabled = false;
                }

                SineWave sineWave = GetComponentInChildren<SineWave>();
                if (sineWave)
                {
                    sineWave.enabled = false;
                }

                Destroy(gameObject, 2f);
                break;

            // Any other death type only clears health and companionActive, and the object remains.
            default:
                break;
        }
    }
}
