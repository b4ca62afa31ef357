/*
 * Base enemy behaviour for the numbered enemy types. It holds health, a short material flash on
 * each hit, and one death routine that spawns effects, awards score and then removes or freezes
 * the body depending on the death type. Damage comes from trigger contacts or outside callers into
 * Hit, which lowers lifeCount and hands over to Die once it reaches zero. Subclasses extend Start,
 * Die and OnTriggerEnter2D, calling the base version first. The static enemyCount rises in Awake
 * and falls in OnDestroy, so it counts enemies that have woken and not yet been destroyed,
 * deactivated ones included.
 */
using System.Collections.Generic;
using UnityEngine;

public class Enemy : MonoBehaviour
{
    /// <summary>
    /// Shared by every Enemy instance and subclass; an enemy hidden through disableGameObject stays
    /// counted, because only destruction lowers it.
    /// </summary>
    public static int enemyCount;

    public bool isAlive = true;
    public bool isActive;

    public Animator localAnimator;

    [Header("Hit Flash Settings")]
    public SpriteRenderer spriteRenderer;
    public List<SpriteRenderer> extraRenderers = new List<SpriteRenderer>();
    /// <summary>
    /// Captured in Start from the main renderer, and restored by StopFlash on the main renderer and
    /// on every extra renderer alike.
    /// </summary>
    protected Material defaultMaterial;
    public Material flashMaterial;
    public float flashDuration = 0.05f;
    [Header("Health Settings")]
    public int maxLifeCount = 4;
    public int lifeCount;

    [Header("Score Settings")]
    public bool countScore = true;
    public int scoreBonus = 100;

    public bool applyTransformLocalScale = true;
    [Header("Prefabs")]
    public GameObject enemyDeathPrefab;
    public GameObject explosionPrefab1;
    public Vector2 explosionPositionOffset1;
    protected GameObject explosionInstance1;
    public GameObject explosionPrefab2;
    public Vector2 explosionPositionOffset2;
    protected GameObject explosionInstance2;
    public int explosionFragmentCount;
    public ExplosionFragment explosionFragmentPrefab;
    public Vector2 explosionFragmentPositionOffset;

    [Header("Death Settings")]
    public bool disableGameObject;
    public Material deathMaterial;

    [Header("Other Settings")]
    public float shakeAmountWhenDie = 0.5f;

    private void Awake()
    {
        enemyCount++;
    }

    /// <summary>
    /// Subclasses call this first: it fills in a missing spriteRenderer, records the material the
    /// flash returns to, and resets lifeCount to full.
    /// </summary>
    public virtual void Start()
    {
        if (!spriteRenderer) spriteRenderer = GetComponent<SpriteRenderer>();

        if (spriteRenderer) defaultMaterial = spriteRenderer.material;

        lifeCount = maxLifeCount;
    }

    /// <summary>
    /// A call with one argument binds here rather than to the two-parameter overload, because C#
    /// prefers the candidate that needs no default argument; it forwards with checkTime off.
    /// </summary>
    public virtual void Hit(int damage)
    {
        Hit(damage, false);
    }

    /// <summary>
    /// With checkTime set, a second hit in the same frame is dropped, because Time.time does not
    /// change within a frame. Death is tested with &lt;= 0, so overkill still kills: with
    /// maxLifeCount 4, two hits of 3 take lifeCount to 1 and then to -2.
    /// </summary>
    public virtual void Hit(int damage, bool checkTime = false)
    {
        if (isAlive)
        {
            if (checkTime)
            {
                if (timeOfLastHit == Time.time) return;

                timeOfLastHit = Time.time;
            }

            lifeCount -= damage;

            Flash();

            if (lifeCount <= 0)
            {
                // A death from damage asks for score and removal; Die still needs this enemy's own
                // countScore and a live Player before it pays out.
                Die(new EnemyDieArgs
                {
                    countScore = true,
                    destroyGameObject = true,
                    deathType = Globals.DeathType.Normal
                });
            }
        }
    }

    /// <summary>
    /// Clearing isAlive first turns every later call into a no-op, so effects, score and the
    /// achievement happen once even if Hit and a trigger both call Die in the same frame.
    /// </summary>
    public virtual void Die(EnemyDieArgs enemyDieArgs)
    {
        if (isAlive)
        {
            isAlive = false;

            GameObject enemyDeathInstance;
            if (enemyDeathPrefab)
            {
                enemyDeathInstance = Instantiate(enemyDeathPrefab, transform.position, Quaternion.identity);
                if (applyTransformLocalScale)
                    enemyDeathInstance.transform.localScale = transform.localScale;
            }

            if (explosionPrefab1)
            {
                explosionInstance1 = Instantiate(explosionPrefab1, transform.position + (Vector3)explosionPositionOffset1, Quaternion.identity);
                // When the body is kept, the explosion is parented to it and follows it; when the
                // body is about to be removed, the explosion stays in the world so it is not
                // destroyed with it.
                if (!enemyDieArgs.destroyGameObject)
                    explosionInstance1.transform.SetParent(transform);
            }
            if (explosionPrefab2)
            {
                explosionInstance2 = Instantiate(explosionPrefab2, transform.position + (Vector3)explosionPositionOffset2, Quaternion.identity);
                if (!enemyDieArgs.destroyGameObject)
                    explosionInstance2.transform.SetParent(transform);
            }

            int i;
            // All fragments start at the same offset point; any spread has to come from the
            // fragment itself.
            if (explosionFragmentCount > 0 && explosionFragmentPrefab)
            {
                for (i = 0; i < explosionFragmentCount; i++)
                {
                    Instantiate(explosionFragmentPrefab, transform.position + (Vector3)explosionFragmentPositionOffset, Quaternion.identity);
                }
            }

            // Score needs both the caller's request and this enemy's own setting; trap and
            // kill-all deaths pass false, so they never score.
            if (Player.instance && enemyDieArgs.countScore && countScore)
                Player.instance.SendMessage("IncrementScore", scoreBonus);

            // Called on every death that gets this far, whatever the death type.
            if (SteamAchievements.instance)
                SteamAchievements.instance.SetAchievement(1);

            switch (enemyDieArgs.deathType)
            {
                case Globals.DeathType.Normal:
                // A hit relay's "Kill All" sends the grenade-explosion death, which ends as the
                // normal one.
                case Globals.DeathType.GrenadeExplosion:
                    {
                        CameraFollow.Shake(shakeAmountWhenDie);

                        // With destroyGameObject false the body stays in place, visible and still
                        // counted.
                        if (enemyDieArgs.destroyGameObject)
                        {
                            if (disableGameObject)
                            {
                                // Deactivation keeps the object alive, so enemyCount is not
                                // lowered.
                                gameObject.SetActive(false);
                            }
                            else
                            {
                                Destroy(gameObject);
                            }
                        }
                        break;
                    }
                // The laser death leaves the body in the scene for two seconds with the death
                // material on the "Effects" sorting layer, animation stopped, and every 2D box and
                // polygon collider on it and its children switched off, so nothing can hit it
                // again; it is destroyed after that delay whatever destroyGameObject says.
                case Globals.DeathType.LaserCannon:
                    {
                        if (spriteRenderer && deathMaterial)
                        {
                            spriteRenderer.material = deathMaterial;
                            spriteRenderer.sortingLayerName = "Effects";
                        }
                        if (localAnimator) localAnimator.enabled = false;
                        BoxCollider2D boxCollider = GetComponent<BoxCollider2D>();
                        if (boxCollider) boxCollider.enabled = false;
                        PolygonCollider2D polygonCollider = GetComponent<PolygonCollider2D>();
                        if (polygonCollider) polygonCollider.enabled = false;
                        BoxCollider2D[] boxColliders = GetComponentsInChildren<BoxCollider2D>();
                        for (i = 0; i < boxColliders.Length; i++)
                        {
                            boxColliders[i].enabled = false;
                        }
                        PolygonCollider2D[] polygonColliders = GetComponentsInChildren<PolygonCollider2D>();
                        for (i = 0; i < polygonColliders.Length; i++)
                        {
                            polygonColliders[i].enabled = false;
                        }
                        SineWave sineWave = GetComponentInChildren<SineWave>();
                        if (sineWave) sineWave.enabled = false;
                        Destroy(gameObject, 2f);
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// The flash only runs when both the main renderer and flashMaterial are set, so extra
    /// renderers never flash on their own. Invoke schedules StopFlash by name after flashDuration
    /// seconds, so hits in quick succession each schedule their own restore.
    /// </summary>
    void Flash()
    {
        if (spriteRenderer && flashMaterial)
        {
            spriteRenderer.material = flashMaterial;

            foreach (SpriteRenderer extraRenderer in extraRenderers)
            {
                extraRenderer.material = flashMaterial;
            }

            Invoke("StopFlash", flashDuration);
        }
    }

    /// <summary>
    /// Extra renderers receive the main renderer's saved material, not one of their own.
    /// </summary>
    void StopFlash()
    {
        if (spriteRenderer && defaultMaterial)
        {
            spriteRenderer.material = defaultMaterial;

            foreach (SpriteRenderer extraRenderer in extraRenderers)
            {
                extraRenderer.material = defaultMaterial;
            }
        }
    }

    /// <summary>
    /// Empty hook, so subclasses can override it and call the base without checking.
    /// </summary>
    public virtual void OnTriggerEnter2D(Collider2D collision)
    {

    }

    /// <summary>
    /// Unity runs this on every physics step while the colliders overlap, so activation is set
    /// again on each step and tested in the same call.
    /// </summary>
    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.CompareTag("Activator")) isActive = true;

        if (isActive)
        {
            // Only objects tagged "Enemy" react to "Kill All" and "Trap All": the first gives the
            // laser death, the second a normal death, and neither one scores.
            if (CompareTag("Enemy"))
            {
                if (collision.CompareTag("Kill All") || collision.CompareTag("Trap All"))
                {
                    if (isAlive)
                    {
                        Die(new EnemyDieArgs
                        {
                            countScore = false,
                            destroyGameObject = true,
                            deathType = collision.CompareTag("Kill All") ? Globals.DeathType.LaserCannon : Globals.DeathType.Normal
                        });
                    }
                }
            }
            if (collision.CompareTag("Grenade Impact"))
            {
                // One grenade impact object deals damage once over all the frames it overlaps; it
                // can damage again only after a different impact object has hit in between.
                if(objectCausedLastHit && objectCausedLastHit == collision.gameObject)
                {
                    return;
                }
                else
                {
                    objectCausedLastHit = collision.gameObject;
                    Hit(3, true);
                }
            }
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        // Leaving any activator clears isActive even if another activator still overlaps; the next
        // stay step sets it again.
        if (collision.CompareTag("Activator")) isActive = false;
    }

    public virtual void OnDestroy()
    {
        enemyCount--;
    }

    /// <summary>
    /// Time and source of the last hit, used by the checkTime guard and the grenade-impact guard;
    /// both start unset.
    /// </summary>
    float timeOfLastHit;
    GameObject objectCausedLastHit;
}
