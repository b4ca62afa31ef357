/*
 * Runs a small enemy that idles, walks a set number of steps while bouncing off walls, then
 * switches to Attack. Firing spawns one bullet per configured offset, mirrored to its facing.
 * Facing is held both by the sign of moveSpeed and by localScale.x; Start aligns them and wall
 * hits flip them together. When a Boss07 exists, this enemy's score is not counted, and in that
 * boss's second phase it starts out facing the player.
 */
using UnityEngine;

[RequireComponent(typeof(Controller2D))]
public class MiniBoss02 : Enemy
{
    [Header("State Machine Settings")]
    public State state;

    [Header("Idle Settings")]
    public float idleTime = 2;
    private float idleTimeLeft;

    [Header("Walk Settings")]
    public float moveSpeed = 2;
    public int steps = 4;
    private int stepsLeft;

    [Header("Attack Settings")]
    public EnemyBullet enemyBulletPrefab;
    /// <summary>
    /// Offsets are written for a right-facing enemy; x is negated when it faces left.
    /// </summary>
    public Vector3[] bulletSpawnPositionsOffset;

    [Header("Audio Settings")]
    public AudioSource audioSourceAttackSound;

    private Animator animator;
    private Controller2D controller;
    private Vector3 velocity;

    public enum State
    {
        Idle,
        Walk,
        Attack,
        Die
    }

    public override void Start()
    {
        base.Start();
        animator = GetComponent<Animator>();
        controller = GetComponent<Controller2D>();
        ResetIdleTimes();

        if (Player.instance)
        {
            var boss07 = FindObjectOfType<Boss07>();
            if (boss07)
            {
                countScore = false;
                // In the boss's second phase the enemy is turned toward the player before its
                // speed sign is set below.
                if (boss07.phase == Boss07.Phase.Two)
                {
                    transform.localScale = new Vector3(Player.instance.transform.position.x > transform.position.x ? 1 : -1, 1, 1);
                }
            }
        }

        // The sign of moveSpeed is the walking direction, so a left-facing start makes it
        // negative.
        if (transform.localScale.x < 0)
        {
            moveSpeed = -moveSpeed;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isActive)
        {
            switch (state)
            {
                case State.Idle:
                    if (idleTimeLeft > 0)
                    {
                        idleTimeLeft -= Time.deltaTime;
                    }
                    else
                    {
                        ResetSteps();
                        state = State.Walk;
                        if (animator)
                        {
                            animator.SetTrigger("Walk");
                        }
                    }
                    break;
                case State.Walk:
                    if (stepsLeft > 0)
                    {
                        CalculateVelocity();
                        if (controller)
                        {
                            controller.Move(velocity * Time.deltaTime);
                            if (controller.collisions.left || controller.collisions.right)
                            {
                                // Flipping the speed and then setting the scale from its sign
                                // keeps the two in agreement.
                                moveSpeed = -moveSpeed;
                                transform.localScale = new Vector3(moveSpeed < 0 ? -1 : 1, 1, 1);
                            }
                        }
                    }
                    else
                    {
                        ResetIdleTimes();
                        // No switch case handles Attack, so Update does nothing further in that
                        // state. SetStateIdle puts the state back to Idle with a fresh timer.
                        state = State.Attack;
                        if (animator)
                        {
                            animator.SetTrigger("Attack");
                        }
                    }
                    break;
            }
        }
    }

    private void SetStateIdle()
    {
        ResetIdleTimes();
        state = State.Idle;
    }

    private void DecreaseStepsLeft()
    {
        stepsLeft -= 1;
    }

    private void ResetIdleTimes()
    {
        idleTimeLeft = idleTime;
    }

    private void ResetSteps()
    {
        stepsLeft = steps;
    }

    private void CalculateVelocity()
    {
        // The sign of moveSpeed alone sets the direction.
        velocity.x = (Vector3.right * moveSpeed).x;
    }

    private void Attack()
    {
        if (enemyBulletPrefab)
        {
            // Fires one bullet per offset, so an empty array fires nothing. The attack sound
            // restarts on the same source for each bullet.
            foreach (var bulletSpawnPositionOffset in bulletSpawnPositionsOffset)
            {
                var bsp = bulletSpawnPositionOffset;
                if (transform.localScale.x < 0)
                {
                    bsp.x = -bsp.x;
                }
                var enemyBullet = Instantiate(enemyBulletPrefab, transform.position + bsp, Quaternion.identity);
                enemyBullet.transform.localScale = transform.localScale;
                enemyBullet.SetBulletDirection(transform.localScale.x > 0 ? Vector2.right : Vector2.left);

                if (audioSourceAttackSound != null && Sound.soundsEnabled)
                {
                    audioSourceAttackSound.Play();
                }
            }
        }
    }

    public override void Die(EnemyDieArgs enemyDieArgs)
    {
        // The isAlive guard makes repeated Die calls do nothing. The point indicator shows only
        // when both the call and this enemy count score.
        if (isAlive)
        {
            base.Die(enemyDieArgs);
            if (enemyDieArgs.countScore && countScore)
            {
                if (UserInterface.instance)
                {
                    UserInterface.instance.ShowPointIndicator(transform.position + Vector3.up * 3, scoreBonus);
                }
            }
        }
    }
}
