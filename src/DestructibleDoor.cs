/*
 * A breakable door with a life count. Each hit subtracts damage, briefly swaps in flashMaterial,
 * shakes the camera and, below 6 life, shows the damaged sprite. Damage is ignored while
 * dontTakeDamageUntilThisObjectExists refers to an existing object. At zero or below, Die spawns
 * explosions, awards score and destroys the door.
 */
using UnityEngine;

public class DestructibleDoor : MonoBehaviour {
    private Material defaultMaterial;
	public Material flashMaterial;
    private SpriteRenderer spriteRenderer;
	public Sprite sprite;
    public int maxLifeCount = 10;
    public int lifeCount;
    public bool enableCameraFollowOnDestroy = false;
	public GameObject dontTakeDamageUntilThisObjectExists;
    public GameObject explosionPrefab1;
    public GameObject explosionPrefab2;
    private float timeOfLastHit;
    public int scoreBonus = 100;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer)
        {
            // The starting material is kept so StopFlash can restore it 0.05 s after each hit.
            defaultMaterial = spriteRenderer.material;
        }
        lifeCount = maxLifeCount;
    }

    void UpdateSprite()
	{
        if (spriteRenderer)
        {
            if (lifeCount < 6)
            {
                spriteRenderer.sprite = sprite;
            }
        }
	}
	
	void Hit(int damage)
    {
        Hit(damage, false);
    }

    /// <summary>
    /// With checkTime, a second hit at the same Time.time (the same frame) is ignored, so several
    /// grenade impact triggers in one frame count as one hit.
    /// </summary>
    void Hit(int damage, bool checkTime = false)
	{
		if(!dontTakeDamageUntilThisObjectExists)
		{
            if (checkTime)
            {
                if (timeOfLastHit == Time.time)
                {
                    return;
                }
                else
                {
                    timeOfLastHit = Time.time;
                }
            }
            // From 10 life, grenade hits of 3 leave 7, then 4 (damaged sprite), then 1, then -2,
            // so the fourth hit destroys the door.
            lifeCount -= damage;
            Flash();
            UpdateSprite();

			if(lifeCount <= 0)
			{
                Die();
            }
			else
			{
				CameraFollow.Shake(0.25f);
			}
		}
	}
	
    public void Die()
    {
        if (explosionPrefab1)
        {
            // Four of each explosion appear within 1 unit to the side and up to 6 units above the
            // door's position.
            for (int i = 0; i < 4; i++)
            {
                GameObject.Instantiate(explosionPrefab1, transform.position + new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(0f, 6f), 0f), Quaternion.identity);
            }
        }
        if (explosionPrefab2)
        {
            for (int i = 0; i < 4; i++)
            {
                GameObject.Instantiate(explosionPrefab2, transform.position + new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(0f, 6f), 0f), Quaternion.identity);
            }
        }
        if (enableCameraFollowOnDestroy)
        {
            if (GameController.instance)
            {
                // Camera follow is turned back on through GameController one second after the door
                // breaks.
                GameController.instance.Invoke("EnableCameraFollow", 1f);
            }
        }

        if (Player.instance)
        {
            Player.instance.SendMessage("IncrementScore", scoreBonus);
        }
        CameraFollow.Shake(0.5f);
        Destroy(this.gameObject);
    }

    void Flash()
    {
        if (spriteRenderer)
        {
            if (flashMaterial)
            {
                spriteRenderer.material = flashMaterial;
                Invoke("StopFlash", 0.05f);
            }
        }
    }

    void StopFlash()
    {
        if (spriteRenderer)
        {
            if (defaultMaterial)
            {
                spriteRenderer.material = defaultMaterial;
            }
        }
    }

	void OnTriggerEnter2D(Collider2D collision)
	{
		if(collision.CompareTag("Grenade Impact"))
		{
			Hit(3, true);
		}
	}
}
