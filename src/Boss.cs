/*
 * Base boss: it stays inert for timeToActivate seconds, then takes damage through Hit, flashing
 * its renderers, and reports its health to the HUD. When health reaches zero it runs Die, which
 * spawns effects and records the score bonus. Subclasses override Start, Update, Hit and Die and
 * call these versions; Die here does not remove the boss. Grenade impacts deal 3 damage and flag
 * the hit, so a kill by grenade can unlock an achievement.
 */
using System.Collections.Generic;
using UnityEngine;

public class Boss : MonoBehaviour
{
    [Header("Activation Settings")]
    public bool isActive;
    public float timeToActivate = 4;
    [Header("Hit Flash Settings")]
    public SpriteRenderer spriteRenderer;
    public List<SpriteRenderer> extraRenderers = new List<SpriteRenderer>();
    public Material defaultMaterial;
    public Material flashMaterial;
    public Material deathMaterial;
    public float flashDuration = 0.05f;
    [Header("Health Settings")]
    public bool canTakeDamage = true;
    public int maxHealthCount = 35;
    public int healthCountToChangePhase;
    protected int healthCount;
    [Header("Score Settings")]
    public int scoreBonus = 1000;
    [Header("Prefabs")]
    public GameObject bossDeathPrefab;
    public GameObject explosionPrefab1;
    public GameObject explosionPrefab2;
    public GameObject explosionFragmentSpawnerPrefab;
    private float timeOfLastHit;
    private bool grenadeHit;
    private bool setBossHealth = true;
    private GameObject objectCausedLastHit;

    // Start is called before the first frame update
    public virtual void Start()
    {
        if (!spriteRenderer) spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer) defaultMaterial = spriteRenderer.material;
        healthCount = maxHealthCount;
    }

    // Update is called once per frame
    public virtual void Update()
    {
        if (!isActive)
        {
            if (timeToActivate > 0) timeToActivate -= Time.deltaTime;
            else
            {
                isActive = true;
                if (HudController.instance && setBossHealth)
                {
                    // Cleared so the HUD health is sent only once, on activation.
                    setBossHealth = false;
                    HudController.instance.SetBossHealth(healthCount, maxHealthCount);
                }
            }
        }
    }

    public virtual void Hit(int damage)
    {
        if (!isActive || !canTakeDamage) return;

        // At most one hit counts per frame, since Time.time is the same for every call within it;
        // later hits in that frame are dropped.
        if (timeOfLastHit < Time.time)
        {
            timeOfLastHit = Time.time;
            healthCount -= damage;

            Flash();

            if (healthCount <= 0)
            {
                if (grenadeHit && SteamAchievements.instance) SteamAchievements.instance.SetAchievement(2);
                Die();
            }
        }
        // Reset on every call, counted or not, so a grenade flag set by OnTriggerEnter2D or
        // GrenadeHit applies only to the Hit that follows it.
        grenadeHit = false;
    }

    public virtual void Die()
    {
        CameraFollow.Shake(0.5f);
        if (bossDeathPrefab) Instantiate(bossDeathPrefab, transform.position, Quaternion.identity);
        if (explosionPrefab1) Instantiate(explosionPrefab1, transform.position, Quaternion.identity);
        if (explosionPrefab2) Instantiate(explosionPrefab2, transform.position, Quaternion.identity);

        GameController.bossBonus = scoreBonus;
    }

    private void Flash()
    {
        if (flashMaterial)
        {
            if (spriteRenderer) spriteRenderer.material = flashMaterial;
            foreach (SpriteRenderer renderer in extraRenderers) if (renderer) renderer.material = flashMaterial;
            // StopFlash is named as a string, so renaming it breaks the material restore.
            Invoke("StopFlash", flashDuration);
        }
    }

    private void StopFlash()
    {
        if (defaultMaterial)
        {
            if (spriteRenderer) spriteRenderer.material = defaultMaterial;
            foreach (SpriteRenderer renderer in extraRenderers) if (renderer) renderer.material = defaultMaterial;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Grenade Impact"))
        {
            // The same impact object counts only once, even if its trigger enters again.
            if (objectCausedLastHit && objectCausedLastHit == collision.gameObject) return;
            else objectCausedLastHit = collision.gameObject;
            // Set only for a counted impact, so a skipped one leaves no flag for the next Hit call.
            grenadeHit = true;
            Hit(3);
        }
    }

    /// <summary>
    /// Lets other code set the grenade flag before it calls Hit.
    /// </summary>
    public void GrenadeHit(bool value)
    {
        grenadeHit = value;
    }
}
