/*
 * Burst shooter with two timers. While idle it counts down timeForNextAttack and, once active,
 * opens a burst; during a burst it counts down timeBetweenShots and fires, either through the
 * animator trigger or by calling Attack directly. Attack fires one bullet per call, cycling
 * through three configured velocities, and the third shot ends the burst and restarts the idle
 * wait. Its death adds a one-time batch of eight extra fragments and a raised score popup.
 */
using UnityEngine;

public class Enemy05 : Enemy
{
    [Header("Animation Settings")]
    public Animator animator;
    /// <summary>
    /// When this is true and an animator exists, Update only sets the "attack" trigger and the shot
    /// waits for something else to call Attack; otherwise Update calls Attack itself.
    /// </summary>
    public bool animatorCallsAttack = true;

    [Header("Attack Settings")]
    public bool attacking;
    /// <summary>
    /// Blocks firing while the shot timer keeps running, so the burst stays open until firing
    /// resumes.
    /// </summary>
    public bool canAttack = true;
    public EnemyBullet enemyBulletPrefab;
    public Vector2 bulletSpawnPositionOffset;
    public GameObject bulletFirePrefab;
    public Vector2 bulletFireSpawnPositionOffset;
    public float timeBetweenAttacks = 2.5f;
    public float timeForNextAttack;
    public float timeBetweenShots = 0.25f;
    public float timeForNextShot;
    private int attackIndex;
    [Header("Bullets Velocities")]
    public Vector2 bullet01Velocity = new Vector2(10f, 10f);
    public Vector2 bullet02Velocity = new Vector2(10f, 10f);
    public Vector2 bullet03Velocity = new Vector2(10f, 10f);

    [Header("Audio Settings")]
    public AudioSource audioSourceAttackSound;

    [HideInInspector]
    public bool instantiateExplosions = true;

    public override void Start()
    {
        base.Start();
        if (!animator) animator = GetComponent<Animator>();
    }

    private void Update()
    {
        if (!Globals.fading && isAlive)
        {
            if (attacking)
            {
                // With the defaults and Attack called directly, shots go out at about 0, 0.25 and
                // 0.5 s after the burst opens, followed by a 2.5 s wait.
                if (timeForNextShot > 0f)
                {
                    timeForNextShot -= Time.deltaTime;
                }
                else
                {
                    timeForNextShot += timeBetweenShots;
                    if (canAttack)
                    {
                        if (animator && animatorCallsAttack)
                        {
                            animator.SetTrigger("attack");
                        }
                        else
                        {
                            Attack();
                        }
                    }
                }
            } else
            {
                if (timeForNextAttack > 0f)
                {
                    timeForNextAttack -= Time.deltaTime;
                }
                else
                {
                    if (isActive)
                    {
                        // This += is overwritten by the assignment in Attack when the burst ends.
                        timeForNextAttack += timeBetweenAttacks;
                        attacking = true;
                        // Zeroing the shot timer makes the first shot fire on the next frame.
                        timeForNextShot = 0;
                    }
                }
            }
        }
    }

    public virtual void Attack()
    {
        if (enemyBulletPrefab)
        {
            // attackIndex runs 1, 2, 3 and picks bullet01Velocity through bullet03Velocity; it
            // resets after the third, so no other value occurs.
            attackIndex++;
            if (audioSourceAttackSound && Sound.soundsEnabled) audioSourceAttackSound.Play();
            Vector2 attackVector = new Vector2();
            if (attackIndex == 1)
            {
                attackVector = bullet01Velocity;
            }
            else if (attackIndex == 2)
            {
                attackVector = bullet02Velocity;
            }
            else if (attackIndex == 3)
            {
                attackVector = bullet03Velocity;
            }
            Vector3 bulletSpawnPositionOffsetClone = bulletSpawnPositionOffset;
            // Facing left mirrors both the spawn offset and the horizontal velocity, so (10, 10)
            // becomes (-10, 10).
            if (transform.localScale.x < 0f)
            {
                bulletSpawnPositionOffsetClone.x = -bulletSpawnPositionOffsetClone.x;
                attackVector.x = -attackVector.x;
            }
            EnemyBullet clone = Instantiate(enemyBulletPrefab, transform.position + bulletSpawnPositionOffsetClone, Quaternion.identity);
            clone.SetBulletDirection(attackVector);
            // Because the burst ends here rather than in Update, a burst driven by the animator
            // only finishes once Attack has actually run three times.
            if (attackIndex >= 3)
            {
                attacking = false;
                attackIndex = 0;
                timeForNextAttack = timeBetweenAttacks;
            }
            if(bulletFirePrefab)
            {
                // The muzzle effect is parented to the enemy, so it moves with it.
                Instantiate(bulletFirePrefab, transform.position + (Vector3)bulletFireSpawnPositionOffset, Quaternion.identity, transform);
            }
        }
    }

    public override void Die(EnemyDieArgs enemyDieArgs)
    {
        if (isAlive)
        {
            base.Die(enemyDieArgs);
            // Public but hidden from the Inspector, so other code can clear it to suppress the
            // extra fragments; it is cleared once they have spawned.
            if (instantiateExplosions)
            {
                if (explosionFragmentPrefab)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        ExplosionFragment fragment = Instantiate(explosionFragmentPrefab, transform.position + (Vector3.up * 1.25f), Quaternion.identity);
                        // Each extra fragment gets a random launch, with x between -20 and 0
                        // (leftward) and y between 10 and 20 (upward), on top of the fragments the
                        // base Die already spawned.
                        fragment.velocity = new Vector2(Random.Range(-20f, 0f), Random.Range(10f, 20f));
                    }
                }
                instantiateExplosions = false;
            }
            if (enemyDieArgs.countScore && countScore && UserInterface.instance)
            {
                UserInterface.instance.ShowPointIndicator((transform.position + Vector3.up * 1.5f), scoreBonus);
            }
        }
    }
}
