/*
 * Spawns slanted rain-drop projectiles above the camera on a timer, one to five per tick depending
 * on dropsPerTick.
 */
using UnityEngine;

public class RainGenerator : MonoBehaviour
{
    public EnemyBullet rainDropPrefab;
    [Range(0, 1)]
    public float timeBetweenRainDrops = 0.01f;
    [Range(1, 5)]
    public int dropsPerTick = 1;

    private float timeForNextRainDrop;

    void Start()
    {
        timeForNextRainDrop = timeBetweenRainDrops;
    }

    // Update is called once per frame
    void Update()
    {
        if (timeForNextRainDrop > 0) timeForNextRainDrop -= Time.deltaTime;
        else
        {
            // Adding the interval instead of resetting keeps the leftover time, but a tick happens
            // at most once per Update. At about 0.0167 s per frame with an interval of 0.01, the
            // timer goes 0.01, then -0.0067, then 0.0033 with a drop, then -0.0134, then -0.0034
            // with a drop, so the frame rate caps the rate.
            timeForNextRainDrop += timeBetweenRainDrops;
            if (rainDropPrefab)
            {
                // Drops appear at a random x from 14.25 left to 25 right of the camera position,
                // mainCameraHeight above it, and offset 10 in z.
                EnemyBullet projectile = Instantiate(rainDropPrefab, CameraFollow.cameraPosition + new Vector3(Random.Range(-14.25f, 25f), Globals.mainCameraHeight, 10), Quaternion.identity);
                // The direction moves half a unit left for each unit down.
                projectile.SetBulletDirection(Vector3.left * 0.5f + Vector3.down);

                // Each nested check adds one more drop, so values above 5 still give five; the
                // Range attribute only limits the inspector.
                if (dropsPerTick >= 2)
                {
                    projectile = Instantiate(rainDropPrefab, CameraFollow.cameraPosition + new Vector3(Random.Range(-14.25f, 25f), Globals.mainCameraHeight, 10), Quaternion.identity);
                    projectile.SetBulletDirection(Vector3.left * 0.5f + Vector3.down);

                    if (dropsPerTick >= 3)
                    {
                        projectile = Instantiate(rainDropPrefab, CameraFollow.cameraPosition + new Vector3(Random.Range(-14.25f, 25f), Globals.mainCameraHeight, 10), Quaternion.identity);
                        projectile.SetBulletDirection(Vector3.left * 0.5f + Vector3.down);

                        if (dropsPerTick >= 4)
                        {
                            projectile = Instantiate(rainDropPrefab, CameraFollow.cameraPosition + new Vector3(Random.Range(-14.25f, 25f), Globals.mainCameraHeight, 10), Quaternion.identity);
                            projectile.SetBulletDirection(Vector3.left * 0.5f + Vector3.down);

                            if (dropsPerTick >= 5)
                            {
                                projectile = Instantiate(rainDropPrefab, CameraFollow.cameraPosition + new Vector3(Random.Range(-14.25f, 25f), Globals.mainCameraHeight, 10), Quaternion.identity);
                                projectile.SetBulletDirection(Vector3.left * 0.5f + Vector3.down);
                            }
                        }
                    }
                }
            }
        }
    }
}
