/*
 * Flies a thrown grenade under the gravity and velocity it inherits, spinning it, and makes it
 * explode when its fuse timer runs out or when its trigger touches anything not on an ignore list.
 * Explode spawns four fragment spawners and the explosion and impact effects, shakes the camera,
 * and destroys the grenade. The exploded flag stops trigger contacts from making it explode a
 * second time.
 */
using UnityEngine;

public class PlayerGrenade : FallingObject
{
    public bool exploded;
    public GameObject impactPrefab;
    public GameObject explosionPrefab;
    public ExplosionFragment explosionFragmentSpawnerPrefab;
    public float timer = 1f;

    public float shakeAmount = .5f;

    public override void Update()
    {
        // Gravity is applied in two half steps around the move, so the position advances with the
        // average velocity over the frame and the arc depends less on frame rate.
        velocity.y += gravity * Time.deltaTime / 2;

        transform.position += velocity * Time.deltaTime;

        velocity.y += gravity * Time.deltaTime / 2;

        // Spins clockwise at 720 degrees per second, which is two full turns each second.
        transform.Rotate(Vector3.forward, -720 * Time.deltaTime);

        timer -= Time.deltaTime;

        if (timer <= 0)
        {
            Explode();
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (exploded)
        {
            return;
        }

        // Contacts with any of these tags are ignored; any other contact can set off the grenade.
        if (!collision.CompareTag("Activator") &&
             !collision.CompareTag("Collectable") &&
             !collision.CompareTag("Enemy Attack Range") &&
             !collision.CompareTag("Enemy Bullet") &&
             !collision.CompareTag("Enemy Delimiter") &&
             !collision.CompareTag("Explosion Fragment Spawner") &&
             !collision.CompareTag("Info Sign") &&
             !collision.CompareTag("Level Exit") &&
             !collision.CompareTag("Player") &&
             !collision.CompareTag("Player Bullet") &&
             !collision.CompareTag("Rain Drop") &&
             !collision.CompareTag("Rigidbody Container") &&
             !collision.CompareTag("Suspend") &&
             !collision.CompareTag("Trap"))
        {
            // A collider tagged "Through" is passed only when it is on layer 12. On any other
            // layer, or on layer 12 without that tag, it still sets off the grenade.
            if (!collision.CompareTag("Through") || collision.gameObject.layer != 12)
            {
                if (!collision.CompareTag("Triggerable Door"))
                {
                    Explode();
                }
            }
        }
    }

    void Explode()
    {
        // Set first, so trigger contacts that arrive before the destroy takes effect are ignored.
        exploded = true;

        if (explosionFragmentSpawnerPrefab)
        {
            // Spawns two fast, steep fragments to the left and right (x between 8 and 10, y
            // between 13 and 15), then two slower ones (x between 5 and 6, y between 10 and 12),
            // all 0.25 units above the grenade.
            Instantiate(explosionFragmentSpawnerPrefab, transform.position + Vector3.up * .25f, Quaternion.identity).velocity = new Vector2(Random.Range(-10f, -8f), Random.Range(15f, 13f));
            Instantiate(explosionFragmentSpawnerPrefab, transform.position + Vector3.up * .25f, Quaternion.identity).velocity = new Vector2(Random.Range(10f, 8f), Random.Range(15f, 13f));
            Instantiate(explosionFragmentSpawnerPrefab, transform.position + Vector3.up * .25f, Quaternion.identity).velocity = new Vector2(Random.Range(-6f, -5f), Random.Range(10f, 12f));
            Instantiate(explosionFragmentSpawnerPrefab, transform.position + Vector3.up * .25f, Quaternion.identity).velocity = new Vector2(Random.Range(6f, 5f), Random.Range(10f, 12f));
        }

        if (explosionPrefab)
        {
            Instantiate(explosionPrefab, transform.position, Quaternion.identity);
        }

        if (impactPrefab)
        {
            // The impact effect removes itself after 0.35 s.
            Destroy(Instantiate(impactPrefab, transform.position, Quaternion.identity), .35f);
        }

        CameraFollow.Shake(shakeAmount);

        Destroy(gameObject);
    }
}
