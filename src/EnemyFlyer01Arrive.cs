/*
 * Plays the flyer's entrance. The object eases in from x -25 to 0 at y -2, then speeds on toward x
 * 25 and drops water effects below itself. Near x 25 it spawns the EnemyFlyer01 prefab at
 * enemyFlyer01SpawnPosition and destroys itself. Its Start increments Enemy.enemyCount, and the
 * spawned flyer's Start decrements it.
 */
using UnityEngine;

/// <summary>
/// Handles enemy flyer arrive behaviour.
/// </summary>
public class EnemyFlyer01Arrive : MonoBehaviour
{
    /// <summary>
    /// Defaults to Arriving1, the first enum value.
    /// </summary>
    State state;
    private float startXPosition = -25;
    private float targetXPosition = 25;
    private float yPosition = -2;
    private float currentXVelocity;


    [Header("Enemy Spawn Settings")]
    public EnemyFlyer01 enemyFlyer01Prefab;
    public Vector3 enemyFlyer01SpawnPosition;

    [Header("Water Effect")]
    public MoveObject waterEffectPrefab;
    private bool isWaterEffectActive;
    public float timeBetweenWaterEffectSpawns = 0.1f;
    private float timeForNextWaterEffectSpawn;

    enum State
    {
        Arriving1,
        Arriving2
    }

    void Start()
    {
        // The first water effect appears one interval after the second phase begins.
        timeForNextWaterEffectSpawn = timeBetweenWaterEffectSpawns;

        transform.position = new Vector3(startXPosition, yPosition);
        Enemy.enemyCount++;
    }

    void Update()
    {
        if (state == State.Arriving1)
        {
            // The first leg eases toward x 0 over about 1 s, capped at 5 units per second.
            transform.position = new Vector2(Mathf.SmoothDamp(transform.position.x, 0, ref currentXVelocity, 1, 5), yPosition);

            if (Utils.FloatIsAlmostEqual(transform.position.x, 0, 0.01f))
            {
                state = State.Arriving2;
                isWaterEffectActive = true;
            }
        }
        else if (state == State.Arriving2)
        {
            // No speed cap is passed here, so this leg can move faster than the first.
            transform.position = new Vector2(Mathf.SmoothDamp(transform.position.x, targetXPosition, ref currentXVelocity, 1.5f), yPosition);

            // SmoothDamp only approaches its target slowly, so the wide 0.5 tolerance ends the run
            // without waiting for the crawl.
            if (Utils.FloatIsAlmostEqual(transform.position.x, targetXPosition, 0.5f))
            {
                if (enemyFlyer01Prefab)
                {
                    Instantiate(enemyFlyer01Prefab, enemyFlyer01SpawnPosition, Quaternion.identity);
                }

                // Unity carries out the Destroy after the current frame's updates, so the
                // water-effect block below still runs this frame.
                Destroy(this.gameObject);
            }

            if (isWaterEffectActive)
            {
                if (timeForNextWaterEffectSpawn > 0)
                {
                    timeForNextWaterEffectSpawn -= Time.deltaTime;
                }
                else
                {
                    // Adding the interval keeps the average spawn rate steady even when one frame
                    // overshoots.
                    timeForNextWaterEffectSpawn += timeBetweenWaterEffectSpawns;

                    if (waterEffectPrefab)
                    {
                        Instantiate(waterEffectPrefab, transform.position + Vector3.down * 1.5f, Quaternion.identity);
                    }
                }
            }
        }
    }
}
