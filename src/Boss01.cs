/*
 * Worm boss: once active, it spawns worm enemies above itself at random intervals while the enemy
 * count is under maxActiveWorms. It keeps the HUD health bar in step with each hit. On death it
 * kills every worm in the scene and then removes itself.
 */
using UnityEngine;

public class Boss01 : Boss
{
    [Header("Worm Spawn Settings")]
    public Enemy01 enemyWormPrefab;
    public int maxActiveWorms = 8;
    public float minTimeBetweenWormSpawns = 1.2f;
    public float maxTimeBetweenWormSpawns = 2;
    private float timeForNextWormSpawn;

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
        if (HudController.instance) HudController.instance.SetBossPortraitAndName(1);
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
        if (isActive)
        {
            canTakeDamage = true;
            // The interval is redrawn even when no worm spawns, so at the cap the boss waits a
            // whole interval before checking again.
            if (timeForNextWormSpawn > 0) timeForNextWormSpawn -= Time.deltaTime;
            else
            {
                timeForNextWormSpawn = Random.Range(minTimeBetweenWormSpawns, maxTimeBetweenWormSpawns);
                if (enemyWormPrefab && Enemy.enemyCount < maxActiveWorms)
                {
                    Enemy01 enemy = Instantiate(enemyWormPrefab, transform.position + Vector3.up, Quaternion.identity);
                    enemy.countScore = false;
                }
            }
        }
    }

    public override void Hit(int damage)
    {
        // Same guard as the base, so the HUD is not updated for an ignored hit.
        if (!isActive || !canTakeDamage) return;
        base.Hit(damage);
        // Also runs after a killing hit, since Destroy in Die takes effect only at the end of the
        // frame.
        if (HudController.instance) HudController.instance.SetBossHealth(healthCount, maxHealthCount);
    }

    public override void Die()
    {
        base.Die();

        // Kill all worms in the scene
        foreach (Enemy01 worm in FindObjectsOfType<Enemy01>()) worm.SendMessage("Die", new EnemyDieArgs { countScore = true, destroyGameObject = true, deathType = Globals.DeathType.Normal }, SendMessageOptions.DontRequireReceiver);

        Destroy(gameObject);
    }
}
