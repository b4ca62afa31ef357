/*
 * Drives a flying enemy that glides between random points and, every few moves, flies a fixed
 * five-point attack route, ordering its child soldier to fire at each point. Start decrements
 * Enemy.enemyCount, which EnemyFlyer01Arrive increments before spawning this prefab. Die hands the
 * smoothing speeds over as falling velocity and kills the soldier without destroying it. After
 * death, Update sprays fragments while the body falls under clamped gravity, and the first ground
 * contact triggers the final explosion.
 */
using UnityEngine;

/// <summary>
/// Handles EnemyFlyer01 behaviour.
/// </summary>
[RequireComponent(typeof(Controller2D))]
public class EnemyFlyer01 : Enemy
{
    /// <summary>
    /// This value is shared by all flyers. Each flyer takes two orders, so its soldier sits one
    /// order below its own sprite.
    /// </summary>
    public static int lastUsedSortingOrder;

    public State state;
    /// <summary>
    /// It starts at 0, so reaching the first target drops it to -1. An armed flyer then starts
    /// attacking at once, and the random pick made that frame is replaced by the first attack
    /// point.
    /// </summary>
    private int movesLeftBeforeNextAttack;
    private int movesBetweenAttacks = 2;
    private Vector2 targetPosition;
    /// <summary>
    /// The attack route, visited in array order; the soldier fires at every point reached.
    /// </summary>
    private Vector2[] attackPositions = { new Vector2(-10, 2), new Vector2(-10, 5), new Vector2(-6, 5), new Vector2(-2, 5), new Vector2(2, 5) };
    private int attackPositionIndex;

    private float currentXSpeed;
    private float currentYSpeed;

    public float gravity;
    public float maxFallSpeed;

    private Controller2D controller;

    private EnemyFlyer01Soldier enemyFlyer01Soldier;
    private PingPong pingPong;

    private Vector2 velocity;

    private float timeBetweenExplosionFragmentSpawns = 0.1f;
    private float timeForNextExplosionFragmentSpawn;

    public enum State
    {
        Moving,
        Atacking
    }

    public override void Start()
    {
        base.Start();
        enemyCount--;

        controller = GetComponent<Controller2D>();
        enemyFlyer01Soldier = GetComponentInChildren<EnemyFlyer01Soldier>();
        pingPong = GetComponentInChildren<PingPong>();

        targetPosition = new Vector2(-10, 5);

        if (spriteRenderer)
        {
            lastUsedSortingOrder += 2;
            spriteRenderer.sortingOrder = lastUsedSortingOrder;

            if (enemyFlyer01Soldier)
            {
                SpriteRenderer attackerSpriteRenderer = enemyFlyer01Soldier.GetComponent<SpriteRenderer>();
                if (attackerSpriteRenderer) attackerSpriteRenderer.sortingOrder = lastUsedSortingOrder - 1;
            }
        }
    }

    void Update()
    {
        if (isAlive)
        {
            if (state == State.Moving)
            {
                // Choose next target position...
                if (Utils.Vector2IsAlmostEqual(transform.position, targetPosition, 0.01f))
                {
                    // The integer overload of Random.Range gives x from -12 to 11. A flyer with a
                    // soldier picks higher y values (-2 to 5) than one without (-4 to 2).
                    if (enemyFlyer01Soldier) targetPosition = new Vector2(Random.Range(-12, 12), Random.Range(-2f, 5f));
                    else targetPosition = new Vector2(Random.Range(-12, 12), Random.Range(-4f, 2f));

                    movesLeftBeforeNextAttack--;

                    if (movesLeftBeforeNextAttack < 0)
                    {
                        if (enemyFlyer01Soldier)
                        {
                            state = State.Atacking;
                            attackPositionIndex = 0;
                            // Without a soldier the counter is just reset, so an unarmed flyer
                            // keeps wandering.
                            targetPosition = attackPositions[attackPositionIndex];
                        }
                        else movesLeftBeforeNextAttack = movesBetweenAttacks;
                    }

                }

                // SmoothDamp keeps its speeds in currentXSpeed and currentYSpeed between frames. X
                // eases in 0.5 s and y in 1 s, both capped at 5 units per second.
                transform.position = new Vector2(Mathf.SmoothDamp(transform.position.x, targetPosition.x, ref currentXSpeed, 0.5f, 5), Mathf.SmoothDamp(transform.position.y, targetPosition.y, ref currentYSpeed, 1, 5));
            }
            else if (state == State.Atacking)
            {
                // The tolerance here is 0.1, looser than the 0.01 used while wandering, so attack
                // points register while the flyer is still moving faster.
                if (Utils.Vector2IsAlmostEqual(transform.position, targetPosition, 0.1f))
                {
                    if (attackPositionIndex < attackPositions.Length - 1)
                    {
                        attackPositionIndex++;
                        targetPosition = attackPositions[attackPositionIndex];
                    }
                    else
                    {
                        state = State.Moving;
                        movesLeftBeforeNextAttack = movesBetweenAttacks;
                    }

                    // The shot is fired after the index advances, so the route produces five
                    // shots, including one at the last point.
                    if (enemyFlyer01Soldier) enemyFlyer01Soldier.Attack();
                }

                // The speed cap is doubled to 10 while attacking.
                transform.position = new Vector2(Mathf.SmoothDamp(transform.position.x, targetPosition.x, ref currentXSpeed, 0.5f, 10), Mathf.SmoothDamp(transform.position.y, targetPosition.y, ref currentYSpeed, 1, 10));
            }
        }
        else
        {
            // The timer starts at 0, so the first dead frame spawns a fragment. Adding the
            // interval, instead of setting it, keeps the average rate at one fragment per 0.1 s.
            if (timeForNextExplosionFragmentSpawn > 0)
            {
                timeForNextExplosionFragmentSpawn -= Time.deltaTime;
            }
            else
            {
                timeForNextExplosionFragmentSpawn += timeBetweenExplosionFragmentSpawns;

                if (explosionFragmentPrefab)
                {
                    ExplosionFragment explosionFragment = Instantiate(explosionFragmentPrefab, (Vector2)transform.position + new Vector2(Random.Range(-1f, 0.5f), Random.Range(-0.5f, 1f)), Quaternion.identity);
                    explosionFragment.velocity = new Vector2(Random.Range(-20, -2f), Random.Range(10f, 20f));
                }
            }
               
            // Change vertical position
            MoveVertically();
            // The velocity copied in Die makes the wreck keep its last flight motion while gravity
            // pulls it down.
            controller.Move(velocity * Time.deltaTime);
            MoveVertically();

            //Check colissions
            if (controller.collisions.below)
            {
                // The first ground contact ends the fall with the final burst.
                Destroy();
            }
        }
    }

    /// <summary>
    /// Applies half a gravity step while velocity.y is above maxFallSpeed; at or below it, the
    /// speed is pinned to maxFallSpeed.
    /// </summary>
    private void MoveVertically()
    {
        if (velocity.y > maxFallSpeed)
        {
            velocity.y += gravity * Time.deltaTime / 2;
        }
        else velocity.y = maxFallSpeed;
    }


    /// <summary>
    /// The isAlive check makes repeat calls do nothing. Turning off the collider updater and every
    /// child PolygonCollider2D keeps the falling wreck from taking further hits.
    /// </summary>
    public override void Die(EnemyDieArgs enemyDieArgs)
    {
        if (isAlive)
        {
            isAlive = false;
            pingPong.enabled = false;

            velocity.x = currentXSpeed;
            velocity.y = currentYSpeed;

            UpdatePolygonCollider2DSpriteShape updatePolygonCollider2DSpriteShape = GetComponentInChildren<UpdatePolygonCollider2DSpriteShape>();
            if (updatePolygonCollider2DSpriteShape) updatePolygonCollider2DSpriteShape.enabled = false;

            PolygonCollider2D[] childPolygonCollider2Ds = GetComponentsInChildren<PolygonCollider2D>();
            foreach (PolygonCollider2D p in childPolygonCollider2Ds) p.enabled = false;

            if (enemyFlyer01Soldier)
            {
                // The soldier is not destroyed, so it detaches and falls and explodes on its own.
                enemyFlyer01Soldier.Die(new EnemyDieArgs() { countScore = true, deathType = Globals.DeathType.Normal, destroyGameObject = false });
            }

            if (enemyDieArgs.countScore && countScore)
            {
                if (Player.instance) Player.instance.SendMessage("IncrementScore", scoreBonus);

                if (UserInterface.instance)
                {
                    UserInterface.instance.ShowPointIndicator(transform.position + Vector3.left * 0.25f + Vector3.up * 0.25f, scoreBonus);
                }
            }
            // The achievement is set on every death, whether or not score is counted.
            if (SteamAchievements.instance) SteamAchievements.instance.SetAchievement((int)SteamAchievements.AchievementId.KnifeEnemy);
        }
    }

    /// <summary>
    /// This parameterless method is separate from Object.Destroy; the call at the end resolves to
    /// Unity's Destroy(Object).
    /// </summary>
    private void Destroy()
    {
        if (explosionFragmentPrefab)
        {
            // Eight fragments fly out with left-leaning velocities, x from -20 to -2.
            for (int i = 0; i < 8; i++)
            {
                ExplosionFragment explosionFragment = Instantiate(explosionFragmentPrefab, (Vector2)transform.position + new Vector2(Random.Range(-1f, 0.5f), Random.Range(-0.5f, 1f)), Quaternion.identity);
                explosionFragment.velocity = new Vector2(Random.Range(-20, -2f), Random.Range(10f, 20f));
            }
        }

        //Boom!
        if (explosionPrefab2)
        {
            Instantiate(explosionPrefab2, transform.position, Quaternion.identity);
        }
        Destroy(gameObject);
    }
}
