/*
 * Fires the jeep's frontal gun in bursts while it is alive, allowed to attack, and no fade is
 * running. After the first 5 s wait, each burst fires three shots timeBetweenShots apart, and then
 * timeBetweenAttacks passes before the next burst. Die runs the base death and shows a point
 * indicator one unit up.
 */
using UnityEngine;

/// <summary>
/// Handles EnemyJeep01FrontalGun behaviour.
/// </summary>
public class EnemyJeep01FrontalGun : Enemy
{
    [Header("Attack Settings")]
    public bool canAttack;
    public EnemyBullet enemyBulletPrefab;
    public Vector2 bulletSpawnPosition;
    public GameObject enemyBulletFirePrefab;
    public Vector2 bulletFireSpawnPosition;

    public float timeBetweenAttacks = 2;
    /// <summary>
    /// The first burst waits 5 s; later bursts wait timeBetweenAttacks.
    /// </summary>
    private float timeForNextAttack = 5;
    public float timeBetweenShots = 0.125f;

    private bool attacking;
    private int attackIndex;
    public float timeForNextShot;

    [Header("Audio Settings")]
    public AudioSource audioSourceAttackSound;

    void Update()
    {
        if (!Globals.fading)
        {
            if (isAlive && canAttack)
            {
                //Attack when appropriate.
                if (timeForNextAttack > 0)
                {
                    timeForNextAttack -= Time.deltaTime;
                }
                else
                {                    
                    if (attacking)
                    {
                        if (timeForNextShot > 0)
                        {
                            timeForNextShot -= Time.deltaTime;
                        }
                        else
                        {
                            // Trace: the frame the wait expires sets attacking and attackIndex 0.
                            // The next frame fires shot 1, and shots 2 and 3 follow at each shot
                            // interval. The expiry after shot 3 ends the burst and resets both
                            // timers.
                            timeForNextShot = timeBetweenShots;

                            if (attackIndex < 3)
                            {
                                ++attackIndex;

                                Attack(attackIndex);
                            }
                            else
                            {
                                attacking = false;
                                timeForNextAttack = timeBetweenAttacks;
                                timeForNextShot = 0;
                            }
                        }
                    }
                    else
                    {
                        attacking = true;
                        attackIndex = 0;
                    }
                }
            }
        }
    }

    private void Attack(int pAttackIndex)
    {
        if (enemyBulletPrefab)
        {
            EnemyBullet enemyBullet = Instantiate(enemyBulletPrefab, transform.position + (Vector3)bulletSpawnPosition, Quaternion.identity);
            // The angles are about the z axis from the right: 20 degrees up, level, and 340
            // degrees, which is 20 degrees down. Only indexes 1 to 3 reach this method.
            if (pAttackIndex == 1)
                enemyBullet.SetBulletDirection(Quaternion.AngleAxis(20, Vector3.forward) * Vector3.right);
            else if (pAttackIndex == 2)
                enemyBullet.SetBulletDirection(Quaternion.AngleAxis(0, Vector3.forward) * Vector3.right);
            else if (pAttackIndex == 3)
                enemyBullet.SetBulletDirection(Quaternion.AngleAxis(340, Vector3.forward) * Vector3.right);

            if (enemyBulletFirePrefab)
            {
                Instantiate(enemyBulletFirePrefab, transform.position + (Vector3)bulletFireSpawnPosition, Quaternion.identity, transform);
            }

            if (audioSourceAttackSound)
            {
                if (Sound.soundsEnabled) audioSourceAttackSound.Play();
            }
        }
    }

    /// <summary>
    /// The isAlive check stops a second point indicator from showing.
    /// </summary>
    public override void Die(EnemyDieArgs enemyDieArgs)
    {
        if (isAlive)
        {
            base.Die(enemyDieArgs);

            if (enemyDieArgs.countScore && countScore)
            {
                if (UserInterface.instance)
                {
                    UserInterface.instance.ShowPointIndicator(transform.position + Vector3.up * 1, scoreBonus);
                }
            }
        }
    }

    /// <summary>
    /// Plays the attack sound without the Sound.soundsEnabled check that Attack makes.
    /// </summary>
    private void PlayAttackSound()
    {
        if (audioSourceAttackSound) audioSourceAttackSound.Play();
    }
}
