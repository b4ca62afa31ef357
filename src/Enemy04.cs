/*
 * Shooter on the same countdown as Enemy03 that sets the "attack" animator trigger while active;
 * its private Attack and PlayAttackSound have no caller in this code. Attack fires one horizontal
 * bullet from each configured offset, mirrored to the side the sprite faces, and the sound is
 * played separately from it. Its death adds a score popup at its position.
 */
using UnityEngine;

public class Enemy04 : Enemy
{
    [Header("Animation Settings")]
    public Animator animator;

    [Header("Attack Settings")]
    public EnemyBullet enemyBulletPrefab;
    public Vector3[] bulletSpawnPositionsOffset;
    public float timeBetweenShots = 1.25f;
    public float timeForNextShot;

    [Header("Audio Settings")]
    public AudioSource audioSourceAttackSound;

    public override void Start()
    {
        base.Start();
        if (!animator) animator = GetComponent<Animator>();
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
                    timeForNextShot += timeBetweenShots;
                    if (animator)
                    {
                        animator.SetTrigger("attack");
                    }
                }
            }
        }
    }
    
    void Attack()
    {
        if (enemyBulletPrefab)
        {
            foreach (var bulletSpawnPositionOffset in bulletSpawnPositionsOffset)
            {
                // A left-facing sprite mirrors each offset, so (1, 0.5, 0) becomes (-1, 0.5, 0);
                // an empty array fires nothing.
                Vector3 bulletSpawnPositionOffsetClone = bulletSpawnPositionOffset;
                if (transform.localScale.x < 0f) bulletSpawnPositionOffsetClone.x = -bulletSpawnPositionOffsetClone.x;
                EnemyBullet clone = Instantiate(enemyBulletPrefab, transform.position + bulletSpawnPositionOffsetClone, Quaternion.identity);
                // The direction follows localScale.x: a positive value sends bullets right,
                // anything else sends them left.
                clone.SetBulletDirection(transform.localScale.x > 0f ? Vector2.right : Vector2.left);
            }
        }
    }

    void PlayAttackSound()
    {
        if (audioSourceAttackSound && Sound.soundsEnabled) audioSourceAttackSound.Play();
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
