/*
 * Stationary shooter that, while active, sets an "attack" animator trigger on a fixed interval,
 * and fires three bullets at set angles whenever Attack runs. Update only sets the trigger; Attack
 * is public and has no caller in this code, so the volley depends on an outside caller. Its death
 * adds a score popup at its position.
 */
using UnityEngine;

public class Enemy03 : Enemy
{
    [Header("Animation Settings")]
    public Animator animator;

    [Header("Attack Settings")]
    public EnemyBullet enemyBulletPrefab;
    public Vector2 bulletSpawnPositionOffset;
    public float timeBetweenShots = 2.0f;
    public float timeForNextShot;
    [Header("Bullets Angles")]
    public float bullet01Angle = 225f;
    public float bullet02Angle = 270f;
    public float bullet03Angle = 315f;

    [Header("Audio Settings")]
    public AudioSource audioSourceAttackSound;

    public override void Start()
    {
        base.Start();
        if(!animator) animator = GetComponent<Animator>();
    }

    private void Update()
    {
        if (!Globals.fading && isAlive)
        {
            // The countdown runs even while inactive, but a shot only starts once isActive is
            // true; a timer already at or below zero fires on the first active frame.
            if(timeForNextShot > 0f)
            {
                timeForNextShot -= Time.deltaTime;
            } else
            {
                if (isActive)
                {
                    // Adding rather than assigning keeps the overshoot: at -0.01 with the default
                    // 2.0, the next shot is 1.99 s away.
                    timeForNextShot += timeBetweenShots;
                    if (animator)
                    {
                        animator.SetTrigger("attack");
                    }
                }
            }
        }
    }

    public virtual void Attack()
    {
        if(enemyBulletPrefab)
        {
            if (audioSourceAttackSound && Sound.soundsEnabled) audioSourceAttackSound.Play();
            EnemyBullet clone;
            clone = Instantiate(enemyBulletPrefab, transform.position + (Vector3)bulletSpawnPositionOffset, Quaternion.identity);
            // AngleAxis around the z axis turns Vector2.right counter-clockwise, so the default
            // angles 225, 270 and 315 give down-left, straight down and down-right.
            clone.SetBulletDirection((Quaternion.AngleAxis(bullet01Angle, Vector3.forward) * Vector2.right));
            clone = Instantiate(enemyBulletPrefab, transform.position + (Vector3)bulletSpawnPositionOffset, Quaternion.identity);
            clone.SetBulletDirection((Quaternion.AngleAxis(bullet02Angle, Vector3.forward) * Vector2.right));
            clone = Instantiate(enemyBulletPrefab, transform.position + (Vector3)bulletSpawnPositionOffset, Quaternion.identity);
            clone.SetBulletDirection((Quaternion.AngleAxis(bullet03Angle, Vector3.forward) * Vector2.right));
        }
    }

    public override void Die(EnemyDieArgs enemyDieArgs)
    {
        if(isAlive)
        {
            base.Die(enemyDieArgs);
            if (enemyDieArgs.countScore && countScore && UserInterface.instance)
            {
                UserInterface.instance.ShowPointIndicator(transform.position, scoreBonus);
            }
        }
    }

}
