/*
 * Drives a bike enemy that rides alongside the player at a random horizontal distance and shoots
 * along its facing. Update eases the bike's x toward the player's x plus an offset, keeps that
 * target inside a fixed x band by flipping the offset's sign, and sets the animator's looking-back
 * flag when the bike is ahead of the player. While active, it re-picks the offset every two to
 * five seconds and fires on a timer. A static counter gives every bike its own sorting layer band,
 * which its wheels and bullets share.
 */
using UnityEngine;

public class EnemyBike01 : Enemy
{
    /// <summary>
    /// Shared by every bike: each Start adds 2, putting the body on that order and the wheels one
    /// below it, so each bike's pair sits between its neighbours' pairs.
    /// </summary>
    public static int lastUsedSortingOrder;
    [HeaderAttribute("Attack Settings")]
    public EnemyBullet enemyBulletPrefab;
    public GameObject enemyBulletFirePrefab;
    public Vector3 bulletSpawnPositionsOffsetLeft;
    public Vector3 bulletSpawnPositionsOffsetRight;
    public float timeBetweenShots = 2f;
    public float timeForNextShot;
    private float minTimeBetweenPositionCalculation = 2f;
    private float maxTimeBetweenPositionCalculation = 5f;
    private float timeForNextPositionCalculation;
    private float currentVelocity;
    private Vector2 positionOffset;
    /// <summary>
    /// Horizontal limits of the target position; only the x values are read.
    /// </summary>
    private Vector2 minPosition = new Vector2(-13f, -7f);
    private Vector2 maxPosition = new Vector2(13f, -7f);
    [HeaderAttribute("Audio Settings")]
    public AudioSource audioSourceAttackSound;
    [HeaderAttribute("Wheels Renderer")]
    public SpriteRenderer wheelsRenderer;
    private Animator animator;
    private bool lookingBack;

    public override void Start()
    {
        base.Start();
        this.animator = this.GetComponent<Animator>();
        if (this.spriteRenderer)
        {
            EnemyBike01.lastUsedSortingOrder += 2;
            this.spriteRenderer.sortingOrder = EnemyBike01.lastUsedSortingOrder;
            if (this.wheelsRenderer)
                this.wheelsRenderer.sortingOrder = EnemyBike01.lastUsedSortingOrder - 1;
        }
        this.CalculatePositionOffset();
        this.timeForNextShot = 1f;
    }

    private void Update()
    {
        if (!this.isAlive)
            return;
        if (Player.instance)
        {
            // If the player at x -10 with offset -7 gives a target of -17, past -13, the offset
            // becomes 7 and the target is -3; past 13 the offset is turned negative instead.
            if (Player.instance.transform.position.x + this.positionOffset.x < this.minPosition.x)
            {
                if (this.positionOffset.x < 0f)
                    this.positionOffset.x = -this.positionOffset.x;
            }
            else if (Player.instance.transform.position.x + this.positionOffset.x > this.maxPosition.x && this.positionOffset.x > 0f)
                this.positionOffset.x = -this.positionOffset.x;
            // SmoothDamp takes about one second to settle with a top speed of 5 and changes only
            // x, so the bike keeps its own height.
            this.transform.position = new Vector2(Mathf.SmoothDamp(this.transform.position.x, Player.instance.transform.position.x + this.positionOffset.x, ref this.currentVelocity, 1f, 5f, Time.deltaTime), this.transform.position.y);
            // Being to the right of the player counts as looking back, which also makes shots go
            // left.
            this.lookingBack = this.transform.position.x > Player.instance.transform.position.x;
        }
        this.animator.SetBool("Looking Back", this.lookingBack);
        // An inactive bike still follows the player but neither re-picks its offset nor shoots.
        if (!this.isActive)
            return;
        if (this.timeForNextPositionCalculation > 0f)
        {
            this.timeForNextPositionCalculation -= Time.deltaTime;
        }
        else
        {
            this.CalculatePositionOffset();
        }
        if (this.timeForNextShot > 0f)
        {
            this.timeForNextShot -= Time.deltaTime;
        }
        else
        {
            if (!this.isActive)
                return;
            this.timeForNextShot += this.timeBetweenShots;
            this.Attack(this.lookingBack ? Vector2.left : Vector2.right);
        }
    }

    private void CalculatePositionOffset()
    {
        // The integer Random.Range excludes its upper bound, so the distance is 5 to 10 units; the
        // sign keeps the bike on the side of the player it is already on.
        this.positionOffset = new Vector2(Random.Range(5, 11), 0.0f);
        if (Player.instance && this.transform.position.x < Player.instance.transform.position.x)
            this.positionOffset.x = -this.positionOffset.x;
        // The float Random.Range includes both ends, so the next re-pick comes after 2 to 5
        // seconds.
        this.timeForNextPositionCalculation = Random.Range(this.minTimeBetweenPositionCalculation, this.maxTimeBetweenPositionCalculation);
    }

    private void Attack(Vector2 direction)
    {
        if (this.enemyBulletPrefab)
        {
            // The spawn offset depends on whether the bike is looking back, and its x is mirrored
            // when the bike is flipped.
            Vector3 positionOffset = !this.lookingBack ? this.bulletSpawnPositionsOffsetRight : this.bulletSpawnPositionsOffsetLeft;
            if (this.transform.localScale.x < 0f)
                positionOffset.x = -positionOffset.x;
            EnemyBullet enemyBullet = Object.Instantiate(this.enemyBulletPrefab, this.transform.position + positionOffset, Quaternion.identity);
            enemyBullet.SetBulletDirection(direction);
            // Gives the bullet the bike's own sorting order so it draws in that bike's layer band.
            Utils.SetSpriteRendererSortingOrder(enemyBullet.gameObject, this.spriteRenderer.sortingOrder);
            if (this.enemyBulletFirePrefab)
            {
                GameObject bulletFire = Object.Instantiate(this.enemyBulletFirePrefab, this.transform.position + positionOffset, Quaternion.identity);
                // Parenting the fire effect keeps it on the moving bike, and a left shot mirrors
                // it.
                bulletFire.transform.SetParent(this.transform);
                if (direction == Vector2.left)
                    bulletFire.transform.localScale = new Vector3(-1f, 1f, 1f);
            }
            if (this.audioSourceAttackSound && Sound.soundsEnabled)
                this.audioSourceAttackSound.Play();
        }
    }

    public override void Die(EnemyDieArgs enemyDieArgs)
    {
        if (!this.isAlive)
            return;
        base.Die(enemyDieArgs);
        if (this.explosionFragmentPrefab)
        {
            // Eight fragments burst from 1.25 units up, each flung up 10 to 20 and backward left 0
            // to 20.
            for (int index = 0; index < 8; ++index)
                Object.Instantiate(this.explosionFragmentPrefab, this.transform.position + Vector3.up * 1.25f, Quaternion.identity).velocity = new Vector2(Random.Range(-20f, 0.0f), Random.Range(10f, 20f));
        }
        if (!enemyDieArgs.countScore || !this.countScore || !UserInterface.instance)
            return;
        UserInterface.instance.ShowPointIndicator(this.transform.position + Vector3.up * 2f, this.scoreBonus);
    }
}
