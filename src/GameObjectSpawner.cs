/*
 * Spawns enemies, and sometimes a capsule, at this object's position on a random timer. Until
 * active, Update counts down timeToActivate. Once active, each expired interval picks a new
 * interval between the min and max, counts the Enemy01, EnemyCapsule and MiniBoss02 objects now in
 * the scene, and from those counts chooses what to spawn. canSpawn is a separate gate: while it is
 * false, neither timer advances.
 */
using UnityEngine;

public class GameObjectSpawner : MonoBehaviour
{
    [HideInInspector]
    public bool canSpawn = true;

    public bool isActive;
    public float minTimeBetweenSpawns = 2.5f;
    public float maxTimeBetweenSpawns = 5f;
    public float timeToActivate;

    [Header("Prefabs")]
    public Enemy01 enemyPrefab;
    public GameObject capsulePrefab;

    [Header("SpawnOptions")]
    public bool invertMoveSpeedForEnemy;

    private float timeForNextSpawn;
    private int enemyCount;
    private int capsuleCount;
    private int miniBossCount;


    private void Start()
    {
        timeForNextSpawn = Random.Range(minTimeBetweenSpawns, maxTimeBetweenSpawns);
    }

    private void Update()
    {
        // When isActive is true but canSpawn is false, control falls to the else branch, which
        // only sets isActive to true again, so spawning simply pauses.
        if (isActive && canSpawn)
        {
            //Tick
            if (timeForNextSpawn > 0)
            {
                timeForNextSpawn -= Time.deltaTime;
                return;
            }

            // The next interval is drawn before the counts are taken, so a frame that spawns
            // nothing still restarts the wait.
            timeForNextSpawn = Random.Range(minTimeBetweenSpawns, maxTimeBetweenSpawns);

            //Count
            enemyCount = FindObjectsOfType<Enemy01>().Length;
            capsuleCount = FindObjectsOfType<EnemyCapsule>().Length;
            miniBossCount = FindObjectsOfType<MiniBoss02>().Length;

            // && binds tighter than ||. With 5 enemies and no capsule or mini-boss, a capsule
            // spawns. With 9 enemies and 1 capsule, a capsule spawns. With 9 enemies and 2
            // capsules, nothing spawns, because the enemy branch also needs fewer than 8.
            if (enemyCount >= 4 && (capsuleCount + miniBossCount) < 1 || enemyCount >= 8 && (capsuleCount + miniBossCount) < 2)
            {
                //Spawn Capsule
                Instantiate(capsulePrefab, transform.position, Quaternion.identity);
            }
            else if (enemyCount < 8)
            {
                //Spawn Enemy
                Enemy01 enemy = Instantiate(enemyPrefab, transform.position, Quaternion.identity);
                // These flags are changed only on the new instance, not on the prefab.
                enemy.countScore = false;
                enemy.detectEdges = false;
                
                // Flipping the sign of moveSpeed on the instance reverses its direction.
                if (invertMoveSpeedForEnemy) enemy.moveSpeed = -enemy.moveSpeed;
            }
        }
        else
        {
            if (timeToActivate > 0)
            {
                timeToActivate -= Time.deltaTime;
                return;
            }

            //Activate
            isActive = true;
        }
    }

}
