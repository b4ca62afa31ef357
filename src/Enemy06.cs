/*
 * Turret that, while active, fires one bullet every timeBetweenShots, called directly from Update
 * with no animator step. The bullet's spawn offset, sprite rotation and travel direction all
 * follow the side the sprite faces, and an optional muzzle effect is mirrored the same way. Its
 * death adds a score popup at its position.
 */
using UnityEngine;

public class Enemy06 : Enemy
{
    [Header("Attack Settings")]
    public EnemyBullet enemyBulletPrefab;
    public Vector2 bulletSpawnPositionOffset;
    public GameObject bulletFirePrefab;
    public Vector2 bulletFireSpawnPositionOffset;
    public float timeBetweenShots = 1.25f;
    public float timeForNextShot;
    public float bulletAngleFacedRight;
    public float bulletAngleFacedLeft = 180f;

    [Header("Audio Settings")]
    public AudioSource audioSourceAttackSound;

    /// <summary>
    /// Only calls the base, which sets up the renderer, the flash material and life.
    /// </summary>
    public override void Start()
    {
        base.Start();
    }

    private void Update()
    {
        if (!Globals.fading && isAlive)
        {
            if (timeForNextShot > 0f)
            {
                timeForNextShot -= Time.deltaTime;
            }
            else
            {
                if (isActive)
                {
                    // Same countdown as the other shooters: adding keeps the overshoot, and a
                    // timer that has already expired fires on the first active frame.
                    timeForNextShot += timeBetweenShots;
                    Attack();
                }
            }
        }
    }

    public virtual void Attack()
    {
        if (enemyBulletPrefab)
        {
            Vector2 bulletSpawnPositionOffsetClone = bulletSpawnPositionOffset;
            Vector2 bulletFireSpawnPositionOffsetClone = bulletFireSpawnPositionOffset;
            if (transform.localScale.x < 0f)
            {
                bulletSpawnPositionOffsetClone.x = -bulletSpawnPositionOffsetClone.x;
                bulletFireSpawnPositionOffsetClone.x = -bulletFireSpawnPositionOffsetClone.x;
            }
            if (audioSourceAttackSound && Sound.soundsEnabled) audioSourceAttackSound.Play();
            var clone = Instantiate(enemyBulletPrefab, transform.position + (Vector3)bulletSpawnPositionOffsetClone, Quaternion.identity);
            // The sprite is rotated by the same angle the direction uses, so the bullet points
            // where it travels; with the default left angle of 180 the direction is (-1, 0).
            clone.transform.Rotate(Vector3.forward, transform.localScale.x > 0f ? bulletAngleFacedRight : bulletAngleFacedLeft);
            clone.SetBulletDirection(Quaternion.AngleAxis(transform.localScale.x > 0f ? bulletAngleFacedRight : bulletAngleFacedLeft, Vector3.forward) * Vector2.right);
            if (bulletFirePrefab)
            {
                var bulletFireClone = Instantiate(bulletFirePrefab, transform.position + (Vector3)bulletFireSpawnPositionOffsetClone, Quaternion.identity);
                // Copying the enemy's scale mirrors the muzzle effect for a left-facing enemy; it
                // is not parented, so it stays where it spawned.
                bulletFireClone.transform.localScale = transform.localScale;
            }
        }
    }

    public override void Die(EnemyDieArgs enemyDieArgs)
    {
        if (isAlive)
        {
            base.Die(enemyDieArgs);
            if (enemyDieArgs.countScore && countScore && UserInterface.instance)
            {
                UserInterface.instance.ShowPointIndicator(transform.position, scoreBonus);
            }
        }
    }
}
