/*
 * Every timeBetweenExplosions seconds, spawns explosionPrefab at a random offset from this
 * position. Unless explodeForever is set, it counts down explosionsCount and destroys itself when
 * the count reaches zero.
 */
using UnityEngine;

public class ExplosionMaker : MonoBehaviour 
{
    public GameObject explosionPrefab;

    public float timeBetweenExplosions;
    private float timeForNextExplosion;

    public bool explodeForever = false;
    public int explosionsCount;

    public Vector2 explosionRandomPositionMin;
    public Vector2 explosionRandomPositionMax;

	void Update() 
    {
        if (timeForNextExplosion > 0.0f)
        {
            timeForNextExplosion -= Time.deltaTime;
            return;
        }

        // Adding rather than assigning carries any overshoot into the next wait. With an interval
        // of 0 it fires every frame.
        timeForNextExplosion += timeBetweenExplosions;

        if (!explodeForever)
        {
            // The count drops even when no prefab is set, so the emitter still expires.
            explosionsCount--;
        }

        if (explosionPrefab)
        {
            Vector2 randomPosition = new Vector2(Random.Range(explosionRandomPositionMin.x, explosionRandomPositionMax.x),
                                                 Random.Range(explosionRandomPositionMin.y, explosionRandomPositionMax.y));
            
            Instantiate(explosionPrefab, transform.position + (Vector3)randomPosition, Quaternion.identity);
        }

        if (!explodeForever && explosionsCount <= 0)
        {
            Destroy(gameObject);
        }
    }
}
