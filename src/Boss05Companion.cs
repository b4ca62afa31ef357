/*
 * Moves an enemy that drifts toward a random point inside a rectangle of limits, steering with
 * per-frame acceleration on each axis. It shows a point indicator when it dies with score counting
 * on. Each frame, unless Globals.fading is set, it adjusts moveSpeed toward targetPosition,
 * optionally flips its x scale to face the direction of travel, translates, then redraws the
 * target from the limits.
 */
using UnityEngine;

public class Boss05Companion : Enemy
{
    [Header("Movement Settings")]
    public Vector2 moveSpeed;
    /// <summary>
    /// Added to or subtracted from moveSpeed once per frame, not scaled by Time.deltaTime. With
    /// 0.05 and a cap of 5, a steady pull from rest reaches full speed after 100 frames.
    /// </summary>
    public Vector2 inertia = new Vector2(.05f, .05f);
    public Vector2 maxMoveSpeed = new Vector2(5f, 5f);
    public bool updateLocalScale;

    [Header("Horizontal & Vertical Limits")]
    public Vector2 minLimits = new Vector2(-12f, -7f);
    public Vector2 maxLimits = new Vector2(12f, 7f);

    [Header("Attack Settings")]
    public EnemyBullet enemyBulletPrefab;

    Vector2 targetPosition;

    public override void Start()
    {
        base.Start();
        targetPosition = new Vector2(Random.Range(minLimits.x, maxLimits.x), Random.Range(minLimits.y, maxLimits.y));
    }

    void Update()
    {
        if (!Globals.fading)
        {
            // Limits
            #region
            // Right
            if (transform.position.x < targetPosition.x)
            {
                // Each axis is handled separately, so the companion can accelerate on x and y at
                // once. An axis exactly at the target gets no change.
                moveSpeed.x += inertia.x;
                if (moveSpeed.x > maxMoveSpeed.x)
                {
                    moveSpeed.x = maxMoveSpeed.x;
                }
            }
            // Left
            if (transform.position.x > targetPosition.x)
            {
                moveSpeed.x -= inertia.x;
                if (moveSpeed.x < -maxMoveSpeed.x)
                {
                    moveSpeed.x = -maxMoveSpeed.x;
                }
            }
            // Up
            if (transform.position.y < targetPosition.y)
            {
                moveSpeed.y += inertia.y;
                if (moveSpeed.y > maxMoveSpeed.y)
                {
                    moveSpeed.y = maxMoveSpeed.y;
                }
            }
            // Down
            if (transform.position.y > targetPosition.y)
            {
                moveSpeed.y -= inertia.y;
                if (moveSpeed.y < -maxMoveSpeed.y)
                {
                    moveSpeed.y = -maxMoveSpeed.y;
                }
            }
            #endregion

            // Local scale
            if (updateLocalScale)
            {
                // Right
                if (moveSpeed.x > 0f)
                {
                    // Moving right sets the x scale to -1 and moving left sets it to 1; zero speed
                    // keeps the last facing.
                    transform.localScale = new Vector3(-1f, transform.localScale.y, transform.localScale.z);
                }
                // Left
                else if (moveSpeed.x < 0f)
                {
                    transform.localScale = new Vector3(1f, transform.localScale.y, transform.localScale.z);
                }
            }

            // Translate
            transform.Translate(moveSpeed * Time.deltaTime);

            // New target positions
            #region
            // Up
            if (transform.position.y > targetPosition.y)
            {
                targetPosition = new Vector2(Random.Range(minLimits.x, maxLimits.x), Random.Range(minLimits.y, maxLimits.y));
            }

            // Down
            if (transform.position.y < targetPosition.y)
            {
                targetPosition = new Vector2(Random.Range(minLimits.x, maxLimits.x), Random.Range(minLimits.y, maxLimits.y));
            }

            // Right
            if (transform.position.x > targetPosition.x)
            {
                targetPosition = new Vector2(Random.Range(minLimits.x, maxLimits.x), Random.Range(minLimits.y, maxLimits.y));
            }

            // Left
            if (transform.position.x < targetPosition.x)
            {
                targetPosition = new Vector2(Random.Range(minLimits.x, maxLimits.x), Random.Range(minLimits.y, maxLimits.y));
            }
            #endregion
        }
    }

    public override void Die(EnemyDieArgs enemyDieArgs)
    {
        // Score is shown only when both the death arguments and this companion count score. Boss05
        // spawns its companions with countScore off.
        base.Die(enemyDieArgs);

        // Points swirl
        if (enemyDieArgs.countScore && countScore && UserInterface.instance)
        {
            UserInterface.instance.ShowPointIndicator(new Vector2(transform.position.x, transform.position.y), scoreBonus);
        }
    }
}
