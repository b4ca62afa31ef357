/*
 * Drives a ground enemy that walks back and forth and, on spotting the player in front of it,
 * stops and shoots. Update calls StatePatrol or StateAttack each frame while alive and active,
 * then pushes attacking, crouched and horizontal velocity to the Animator. Patrol moves through
 * Controller2D, reverses at walls and, optionally, at ledges, and changes to Attack once
 * IsPlayerOnSight reports a hit. Attack stands still and fires on a timer, while SetAttackingOff
 * fires a follow-up shot, then re-checks sight to either crouch, stand or return to Patrol.
 * ChangeState is the entry point that resets the timers for each state.
 */
using UnityEngine;

[RequireComponent(typeof (Controller2D))]
public class Enemy11 : Enemy
{
    [HeaderAttribute("State Machine Settings")]
    public Enemy11.EnemyState enemyState;
    public Enemy11.IsPlayerOnSightResult isPlayerOnSightResult;
    [HeaderAttribute("Attack & Crouch control")]
    public bool attacking;
    /// <summary>
    /// Counts shots in a pair; Attack wraps it back to 0 on reaching 2, so it alternates 1, 0, 1,
    /// 0.
    /// </summary>
    public int attackCount;
    public bool crouched;
    [HeaderAttribute("Jump & Fall Control")]
    public float maxJumpHeight = 4f;
    public float minJumpHeight = 1f;
    public float timeToJumpApex = 0.4f;
    /// <summary>
    /// Downward speed cap; MoveVertically clamps to it once velocity.y reaches it or goes past it.
    /// </summary>
    public float maxFallSpeed = -62.5f;
    public float timeToCheckCrouched = 0.5f;
    [HeaderAttribute("Bullet Control")]
    public EnemyBullet enemyBulletPrefab;
    public Vector3 bulletSpawnPositionOffset;
    public Vector3 bulletSpawnPositionCrouchedOffset;
    private bool standUpAttackCompleted;
    private bool crouchAttackCompleted;
    /// <summary>
    /// Length of both sight rays in IsPlayerOnSight.
    /// </summary>
    private float sightDistance = 10f;
    public LayerMask collisionMask;
    [HeaderAttribute("State 'Patrol' Settings")]
    public bool detectEdges = true;
    /// <summary>
    /// Sign sets the walking direction; Start and every wall or ledge reversal negate it.
    /// </summary>
    public float moveSpeed = -1.875f;
    public float timeBetweenShots = 0.5f;
    public float timeBeforePatrol;
    public float timeLeftBeforePatrol;
    [HeaderAttribute("State 'Attack' Settings")]
    public LayerMask sightMask;
    public float timeBeforeAttack;
    public float timeLeftBeforeAttack;
    public float timeForNextShot;
    [HeaderAttribute("Audio Settings")]
    public AudioSource audioSourceAttackSound;
    private Animator animator;
    private Controller2D controller;
    private float gravity;
    private Player player;
    private Vector3 velocity;

    public override void Start()
    {
        base.Start();
        this.animator = this.GetComponent<Animator>();
        this.controller = this.GetComponent<Controller2D>();
        this.player = Object.FindObjectOfType<Player>();
        // Gravity from jump height and time to apex: with the defaults 4 and 0.4 it is -(8) / 0.16
        // = -50.
        this.gravity = -(2f * this.maxJumpHeight) / Mathf.Pow(this.timeToJumpApex, 2f);
        this.ResetPatrolTimes();
        this.ResetAttackTimes();
        // A mirrored enemy (negative localScale.x) starts walking the other way, so the default
        // -1.875 becomes 1.875.
        if (this.transform.localScale.x >= 0f)
            return;
        this.moveSpeed = -this.moveSpeed;
    }

    private void Update()
    {
        if (this.isAlive && this.isActive)
        {
            switch (this.enemyState)
            {
                case Enemy11.EnemyState.Patrol:
                    this.StatePatrol();
                    break;
                case Enemy11.EnemyState.Attack:
                case Enemy11.EnemyState.AttackCrouched:
                    this.StateAttack();
                    break;
            }
        }
        this.UpdateAnimatorParams();
    }

    /// <summary>
    /// A crouched enemy has no horizontal speed; the vertical component is left to MoveVertically.
    /// </summary>
    private void CalculateVelocity() => this.velocity.x = this.crouched ? 0.0f : (Vector3.right * this.moveSpeed).x;

    private void MoveVertically()
    {
        if (this.velocity.y > this.maxFallSpeed)
        {
            // Applies half a frame of gravity; StatePatrol calls this before and after Move, so
            // one full frame of gravity is split around the move.
            this.velocity.y += this.gravity * Time.deltaTime / 2f;
        }
        else
        {
            this.velocity.y = this.maxFallSpeed;
        }
    }

    private void UpdateAnimatorParams()
    {
        if (!this.animator)
            return;
        this.animator.SetBool("Attacking", this.attacking);
        this.animator.SetBool("Crouched", this.crouched);
        // Cast to int, so speeds below 1 in size read as 0 in the Animator.
        this.animator.SetInteger("Velocity X", (int)this.velocity.x);
    }

    private void StatePatrol()
    {
        // After returning to Patrol, the enemy waits timeBeforePatrol seconds before moving again.
        if (this.timeLeftBeforePatrol > 0f)
        {
            this.timeLeftBeforePatrol -= Time.deltaTime;
        }
        else
        {
            this.CalculateVelocity();
            this.MoveVertically();
            this.controller.Move(this.velocity * Time.deltaTime);
            this.MoveVertically();
            // A side collision reported by Move flips direction for the next frame.
            if (this.controller.collisions.left || this.controller.collisions.right)
                this.moveSpeed = -this.moveSpeed;
            if (this.controller.collisions.above || this.controller.collisions.below)
                this.velocity.y = 0.0f;
            // Only while grounded: a 0.1 ray straight down from the leading bottom corner (left
            // when moving left) that finds nothing in collisionMask means a ledge ahead, so the
            // enemy turns.
            if (this.detectEdges && this.controller.collisions.below && !Physics2D.Raycast(this.velocity.x < 0f ? this.controller.raycastOrigins.bottomLeft : this.controller.raycastOrigins.bottomRight, Vector2.down, 0.1f, this.collisionMask))
                this.moveSpeed = -this.moveSpeed;
            if (this.spriteRenderer)
                this.transform.localScale = new Vector3(this.controller.collisions.faceDir, 1f, 1f);
            this.isPlayerOnSightResult = this.IsPlayerOnSight();
            // Any of the three Yes results starts an attack; No keeps patrolling.
            if (this.isPlayerOnSightResult != Enemy11.IsPlayerOnSightResult.YesTop && this.isPlayerOnSightResult != Enemy11.IsPlayerOnSightResult.YesBottom && this.isPlayerOnSightResult != Enemy11.IsPlayerOnSightResult.YesBoth)
                return;
            this.ChangeState(Enemy11.EnemyState.Attack);
        }
    }

    private void StateAttack()
    {
        // Zeroing velocity stops movement and makes the Animator's Velocity X read 0 while
        // attacking.
        this.velocity = Vector3.zero;
        if (this.timeLeftBeforeAttack > 0f)
            this.timeLeftBeforeAttack -= Time.deltaTime;
        else if (this.timeForNextShot > 0f)
        {
            this.timeForNextShot -= Time.deltaTime;
        }
        else
        {
            // Adding keeps the overshoot; because ResetAttackTimes sets the timer to 0, the first
            // shot comes right after the timeBeforeAttack delay.
            this.timeForNextShot += this.timeBetweenShots;
            this.Attack();
            this.SetAttacking(true);
        }
    }

    private Enemy11.IsPlayerOnSightResult IsPlayerOnSight()
    {
        bool playerOnTop = false;
        bool playerOnBottom = false;
        Vector2 topOrigin = this.transform.position;
        // Second origin one unit below the first, so a player who is lower or shorter can still be
        // seen.
        Vector2 bottomOrigin = this.transform.position + Vector3.down;
        Vector3 direction = Vector2.right * this.controller.collisions.faceDir;
        RaycastHit2D topHit = Physics2D.Raycast(topOrigin, direction, this.sightDistance, this.sightMask);
        RaycastHit2D bottomHit = Physics2D.Raycast(bottomOrigin, direction, this.sightDistance, this.sightMask);
        if (topHit)
        {
            // Only the first collider in sightMask counts, so anything in that mask in front of
            // the player hides them.
            if (topHit.collider.CompareTag("Player"))
            {
                playerOnTop = true;
                // Debug rays show red on a player hit and green otherwise; they only draw in the
                // editor.
                Debug.DrawRay(topOrigin, topHit.point - topOrigin, Color.red);
            }
            else
                Debug.DrawRay(topOrigin, topHit.point - topOrigin, Color.green);
        }
        else
            Debug.DrawRay(topOrigin, direction * this.sightDistance, Color.green);
        if (bottomHit)
        {
            if (bottomHit.collider.CompareTag("Player"))
            {
                playerOnBottom = true;
                Debug.DrawRay(bottomOrigin, bottomHit.point - bottomOrigin, Color.red);
            }
            else
                Debug.DrawRay(bottomOrigin, bottomHit.point - bottomOrigin, Color.green);
        }
        else
            Debug.DrawRay(bottomOrigin, direction * this.sightDistance, Color.green);
        // Both rays hitting gives YesBoth, top only YesTop, bottom only YesBottom, neither No.
        if (playerOnTop && playerOnBottom)
            return Enemy11.IsPlayerOnSightResult.YesBoth;
        if (playerOnTop)
            return Enemy11.IsPlayerOnSightResult.YesTop;
        return playerOnBottom ? Enemy11.IsPlayerOnSightResult.YesBottom : Enemy11.IsPlayerOnSightResult.No;
    }

    private void Attack()
    {
        if (this.enemyBulletPrefab)
        {
            // Crouching fires from its own offset; the x of either offset is mirrored when the
            // enemy faces left.
            Vector3 bulletOffset = !this.crouched ? this.bulletSpawnPositionOffset : this.bulletSpawnPositionCrouchedOffset;
            if (this.transform.localScale.x < 0f)
                bulletOffset.x = -bulletOffset.x;
            // The bullet travels along the side localScale.x faces; the sound plays only when a
            // bullet was spawned and sounds are enabled.
            Object.Instantiate(this.enemyBulletPrefab, this.transform.position + bulletOffset, Quaternion.identity).SetBulletDirection(this.transform.localScale.x > 0f ? Vector2.right : Vector2.left);
            if (this.audioSourceAttackSound && Sound.soundsEnabled)
                this.audioSourceAttackSound.Play();
        }
        ++this.attackCount;
        if (this.attackCount < 2)
            return;
        this.attackCount = 0;
    }

    private void SetAttackingOff()
    {
        // Clearing the flag and pushing it to the Animator right away lets the attack animation
        // end before the next shot decision.
        this.SetAttacking(false);
        this.UpdateAnimatorParams();
        if (this.attackCount < 2)
            this.Attack();
        this.isPlayerOnSightResult = this.IsPlayerOnSight();
        switch (this.isPlayerOnSightResult)
        {
            // Losing sight returns to Patrol and restarts the wait before moving; top or both
            // stands the enemy up, and bottom only crouches, so the next shot uses the crouched
            // offset and CalculateVelocity gives no walking speed.
            case Enemy11.IsPlayerOnSightResult.No:
                this.ChangeState(Enemy11.EnemyState.Patrol);
                this.ResetPatrolTimes();
                break;
            case Enemy11.IsPlayerOnSightResult.YesTop:
            case Enemy11.IsPlayerOnSightResult.YesBoth:
                this.crouched = false;
                break;
            case Enemy11.IsPlayerOnSightResult.YesBottom:
                this.crouched = true;
                break;
        }
    }

    private void SetAttacking(bool value)
    {
        this.attacking = value;
        // Looks the player up again if the reference found in Start has been lost.
        if (!this.player)
            this.player = Object.FindObjectOfType<Player>();
    }

    /// <summary>
    /// Sets the state and resets timers, so an attack always begins with the full timeBeforeAttack
    /// delay.
    /// </summary>
    public void ChangeState(Enemy11.EnemyState state)
    {
        this.enemyState = state;
        switch (state)
        {
            case Enemy11.EnemyState.Patrol:
                this.crouched = false;
                this.ResetAttackTimes();
                this.timeToCheckCrouched = 0.5f;
                break;
            case Enemy11.EnemyState.Attack:
            case Enemy11.EnemyState.AttackCrouched:
                this.ResetAttackTimes();
                break;
        }
    }

    private void ResetPatrolTimes() => this.timeLeftBeforePatrol = this.timeBeforePatrol;

    private void ResetAttackTimes()
    {
        this.timeLeftBeforeAttack = this.timeBeforeAttack;
        this.timeForNextShot = 0.0f;
    }

    public override void Die(EnemyDieArgs enemyDieArgs)
    {
        if (!this.isAlive)
            return;
        base.Die(enemyDieArgs);
        if (!enemyDieArgs.countScore || !this.countScore || !UserInterface.instance)
            return;
        UserInterface.instance.ShowPointIndicator(this.transform.position, this.scoreBonus);
    }

    public enum EnemyState
    {
        /// <summary>Patrols the around.</summary>
        Patrol,
        Attack,
        AttackCrouched,
    }

    public enum IsPlayerOnSightResult
    {
        No,
        YesTop,
        YesBottom,
        YesBoth,
    }
}
