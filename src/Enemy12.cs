/*
 * Drives an enemy that rests at its spawn height and leaps up on a fixed timer, swapping sprites
 * and spawning splashes as it crosses a water line above that point. Start derives gravity and
 * jump speed from jump height and time to apex. Each Update applies gravity in two half-steps
 * around Controller2D.Move, snaps the enemy back up if it sinks below its start height, then
 * updates underwater state and visuals and starts the next jump when the timer runs out.
 */
using UnityEngine;

[RequireComponent(typeof (Controller2D))]
public class Enemy12 : Enemy
{
    private bool isUnderwater;
    private bool isUnderwaterBefore;
    [HeaderAttribute("Render")]
    public SpriteRenderer rendererNormal;
    public SpriteRenderer rendererUnderwater;
    [HeaderAttribute("Movement Control")]
    public float timeBetweenJumps = 2f;
    private float timeForNextJump;
    [HeaderAttribute("Jump & Fall Control")]
    public float maxJumpHeight = 4f;
    public float timeToJumpApex = 0.4f;
    public float waterLineHeight = 2f;
    [HeaderAttribute("Prefabs")]
    public GameObject waterSplashPrefab;
    private Controller2D controller;
    private float gravity;
    private float maxJumpVelocity;
    private Vector3 startPosition;
    private Vector3 velocity;

    public override void Start()
    {
        base.Start();
        this.controller = this.GetComponent<Controller2D>();
        this.gravity = -(2f * this.maxJumpHeight) / Mathf.Pow(this.timeToJumpApex, 2f);
        // Launch speed that reaches maxJumpHeight at the apex: with defaults, gravity is -50, so
        // the speed is 50 * 0.4 = 20.
        this.maxJumpVelocity = Mathf.Abs(this.gravity) * this.timeToJumpApex;
        this.timeForNextJump = this.timeBetweenJumps;
        this.startPosition = this.transform.position;
    }

    private void Update()
    {
        if (!this.isAlive)
            return;
        this.MoveVertically();
        this.controller.Move(this.velocity * Time.deltaTime);
        this.MoveVertically();
        // The start height is the floor; falling below it teleports the enemy back to the full
        // start position.
        if (this.transform.position.y < this.startPosition.y)
            this.transform.position = this.startPosition;
        this.isUnderwaterBefore = this.isUnderwater;
        // Underwater means below start height plus waterLineHeight, so with the default 2 the top
        // two units of travel are above water.
        this.isUnderwater = this.transform.position.y < this.startPosition.y + this.waterLineHeight;
        // A splash spawns only on the frame the state changes, half a unit above the water line at
        // the enemy's x.
        if (this.isUnderwater != this.isUnderwaterBefore && this.waterSplashPrefab)
            Object.Instantiate(this.waterSplashPrefab, new Vector3(this.transform.position.x, this.startPosition.y + this.waterLineHeight + 0.5f, this.transform.position.z), Quaternion.identity);
        if (this.rendererNormal && this.rendererUnderwater)
        {
            this.rendererNormal.enabled = !this.isUnderwater;
            this.rendererUnderwater.enabled = this.isUnderwater;
        }
        if (this.timeForNextJump > 0f)
        {
            this.timeForNextJump -= Time.deltaTime;
        }
        else
        {
            // Adding keeps the overshoot so the jump period stays near timeBetweenJumps; setting
            // velocity.y replaces any falling speed.
            this.timeForNextJump += this.timeBetweenJumps;
            this.velocity.y = this.maxJumpVelocity;
        }
    }

    private void MoveVertically() => this.velocity.y += this.gravity * Time.deltaTime / 2f;

    public override void Die(EnemyDieArgs enemyDieArgs)
    {
        if (!this.isAlive)
            return;
        base.Die(enemyDieArgs);
        if (!enemyDieArgs.countScore || !this.countScore || !UserInterface.instance)
            return;
        UserInterface.instance.ShowPointIndicator(this.transform.position, this.scoreBonus);
    }
}
