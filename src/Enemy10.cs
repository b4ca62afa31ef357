/*
 * Drives a flying enemy that waits at its spawn point until it can see the player, then chases
 * them, with a child SineWave whose magnitude is eased up while chasing and back down otherwise.
 * Update runs a two-state machine: Idle pulls the enemy back to its start position and casts a
 * throttled ray toward Player.instance, and a hit on a collider tagged Player stores that Player
 * and switches to Attack. Attack moves straight at the stored player until it is gone, then falls
 * back to Idle. After either state, the sprite is flipped by setting localScale.x to face the
 * player, or to face the direction of travel when there is no target.
 */
using UnityEngine;

public class Enemy10 : Enemy
{
    [HeaderAttribute("State Machine Settings")]
    public Enemy10.EnemyState enemyState;
    /// <summary>
    /// Countdown to the next sight ray in Idle; a cast happens on the frame after it reaches zero
    /// or below.
    /// </summary>
    public float timeForNextRay;
    public LayerMask collisionMask;
    private Player player;
    private SineWave sineWave;
    /// <summary>
    /// Captured once in Start; Idle keeps pulling the enemy back here.
    /// </summary>
    private Vector3 startPosition;
    private Vector3 position;
    private Vector3 positionOld;
    [HeaderAttribute("Movement Settings")]
    public float moveSpeed = 4f;
    [HeaderAttribute("RayCast Settings")]
    public float rayLength = 10f;
    public float timeBetweenRays = 0.2f;

    public override void Start()
    {
        base.Start();
        this.sineWave = this.GetComponentInChildren<SineWave>();
        this.startPosition = this.transform.position;
    }

    private void Update()
    {
        if (this.isAlive)
        {
            // Taken before any movement so the frame's horizontal travel can be compared below
            // when there is no target to face.
            this.positionOld = this.transform.position;
            switch (this.enemyState)
            {
                case Enemy10.EnemyState.Idle:
                    if (this.isActive)
                    {
                        this.transform.position = Vector3.MoveTowards(this.transform.position, this.startPosition, this.moveSpeed * Time.deltaTime);
                        if (this.sineWave)
                            this.sineWave.magnitude = Mathf.MoveTowards(this.sineWave.magnitude, 0.5f, 1f * Time.deltaTime);
                        if (this.timeForNextRay > 0f)
                        {
                            this.timeForNextRay -= Time.deltaTime;
                            break;
                        }
                        // Adding rather than assigning keeps the overshoot, so with
                        // timeBetweenRays 0.2 a timer at -0.01 becomes 0.19.
                        this.timeForNextRay += this.timeBetweenRays;
                        if (!Player.instance)
                            break;
                        // The ray aims at the player but stops at the first collider in
                        // collisionMask within rayLength, so walls in the mask block sight.
                        RaycastHit2D raycastHit2D = Physics2D.Raycast(this.transform.position, (Player.instance.transform.position - this.transform.position).normalized, this.rayLength, this.collisionMask);
                        // Switches only if the first hit is tagged Player and no target is already
                        // held.
                        if (!raycastHit2D || !raycastHit2D.collider.CompareTag("Player") || this.player != null)
                            break;
                        this.enemyState = Enemy10.EnemyState.Attack;
                        this.player = raycastHit2D.collider.GetComponent<Player>();
                        break;
                    }
                    break;
                case Enemy10.EnemyState.Attack:
                    if (this.player)
                    {
                        // While the player is dead, taking damage or recovering, the enemy holds
                        // its position and only calms the wave.
                        if (!this.player.isAlive || this.player.takingDamage || this.player.recovering)
                        {
                            if (!this.sineWave)
                                break;
                            this.sineWave.magnitude = Mathf.MoveTowards(this.sineWave.magnitude, 0.5f, 1f * Time.deltaTime);
                            break;
                        }
                        if (this.sineWave)
                            this.sineWave.magnitude = Mathf.MoveTowards(this.sineWave.magnitude, 1.5f, 1f * Time.deltaTime);
                        this.transform.position = Vector3.MoveTowards(this.transform.position, this.player.transform.position, this.moveSpeed * Time.deltaTime);
                        break;
                    }
                    // Reached when the stored player has been destroyed; Idle can then acquire a
                    // new target.
                    this.enemyState = Enemy10.EnemyState.Idle;
                    break;
            }
            this.position = this.transform.position;
            if (this.player)
            {
                // Equal x on either branch returns without changing localScale, so the last facing
                // is kept.
                if (this.position.x < this.player.transform.position.x)
                {
                    this.transform.localScale = new Vector3(1f, 1f, 1f);
                }
                else
                {
                    if (this.position.x <= this.player.transform.position.x)
                        return;
                    this.transform.localScale = new Vector3(-1f, 1f, 1f);
                }
            }
            else
            {
                if (this.positionOld.x < this.position.x)
                {
                    this.transform.localScale = new Vector3(1f, 1f, 1f);
                }
                else
                {
                    if (this.positionOld.x <= this.position.x)
                        return;
                    this.transform.localScale = new Vector3(-1f, 1f, 1f);
                }
            }
        }
    }

    public override void Die(EnemyDieArgs enemyDieArgs)
    {
        if (!this.isAlive)
            return;
        base.Die(enemyDieArgs);
        // Shows a point popup only when both the death arguments and this enemy count score and a
        // UserInterface exists.
        if (!enemyDieArgs.countScore || !this.countScore || !UserInterface.instance)
            return;
        UserInterface.instance.ShowPointIndicator(this.transform.position, this.scoreBonus);
    }

    public enum EnemyState
    {
        /// <summary>Moves with no target.</summary>
        Idle,
        /// <summary>Moves towards the player.</summary>
        Attack,
    }
}
