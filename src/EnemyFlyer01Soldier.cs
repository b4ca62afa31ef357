/*
 * Runs the soldier riding an EnemyFlyer01. While alive it has no movement of its own and only
 * fires when the parent flyer calls Attack. Die detaches it from the parent and stops its
 * colliders. From then on Update sprays fragments while it falls from rest under clamped gravity,
 * and ground contact triggers the final explosion.
 */
using UnityEngine;

/// <summary>
/// Handles EnemyFlyer01Soldier behaviour.
/// </summary>
[RequireComponent(typeof(Controller2D))]
public class EnemyFlyer01Soldier : Enemy
{
    [Header("Move Settings")]
    public float gravity;
    public float maxFallSpeed;

    [Header("Attack Settings")]
    public EnemyBullet bulletPrefab;
    public GameObject bulletFirePrefab;
    public Vector2 bulletSpawnPositionOffset;

    [Header("Audio Settings")]
    public AudioSource audioSourceAttackSound;

    private Controller2D controller;
    private Vector2 velocity;


    private float timeBetweenExplosionFragmentSpawns = 0.1f;
    private float timeForNextExplosionFragmentSpawn;

    public override void Start()
    {
        base.Start();
        controller = GetComponent<Controller2D>();
    }

    void Update()
    {
        // Nothing happens while alive, because the parent transform carries the soldier.
        if (!isAlive)
        {
            if (timeForNextExplosionFragmentSpawn > 0)
            {
                timeForNextExplosionFragmentSpawn -= Time.deltaTime;
            }
            else
            {
                // Same timer as the flyer: a fragment on the first dead frame, then one every 0.1
                // s on average.
                timeForNextExplosionFragmentSpawn += timeBetweenExplosionFragmentSpawns;

                if (explosionFragmentPrefab)
                {
                    // Fragments appear mostly below the soldier's position, with y offsets from -3
                    // to 0.
                    ExplosionFragment explosionFragment = Instantiate(explosionFragmentPrefab, (Vector2)transform.position + new Vector2(Random.Range(-0.25f, 0.75f), Random.Range(-3f, 0f)), Quaternion.identity);
                    explosionFragment.velocity = new Vector2(Random.Range(-20, -2f), Random.Range(10f, 20f));
                }
            }
            
            // Change vertical position
            MoveVertically();       
            // Gravity is applied in half steps around the move, as in the flyer, so the fall uses
            // the average velocity.
            controller.Move(velocity * Time.deltaTime);
            MoveVertically();

            // Check colissions
            if (controller.collisions.below)
            {
                // The first ground contact ends the fall.
                Destroy();
            }
        }
    }

    private void MoveVertically()
    {
        // Applies half a gravity step while velocity.y is above maxFallSpeed; otherwise it pins
        // the speed to maxFallSpeed.
        if (velocity.y > maxFallSpeed)
        {
            velocity.y += gravity * Time.deltaTime / 2;
        }
        else velocity.y = maxFallSpeed;
    }

    /// <summary>
    /// Fires one bullet along (1,-1) normalized, about (0.707,-0.707), which is 45 degrees down and
    /// to the right. The muzzle effect is parented to the soldier so it follows it. Without a
    /// bullet prefab, neither the effect nor the sound plays.
    /// </summary>
    public void Attack()
    {
        if (bulletPrefab)
        {
            EnemyBullet enemyBullet = Instantiate(bulletPrefab, transform.position + (Vector3)bulletSpawnPositionOffset, Quaternion.identity);
            enemyBullet.SetBulletDirection((Vector2.right + Vector2.down).normalized);

            if (bulletFirePrefab)
            {
                Instantiate(bulletFirePrefab, transform.position + (Vector3)bulletSpawnPositionOffset, Quaternion.identity, transform);
            }

            if (audioSourceAttackSound)
            {
                if (Sound.soundsEnabled) audioSourceAttackSound.Play();
            }
        }
    }

    public override void Die(EnemyDieArgs enemyDieArgs)
    {
        isAlive = false;
        // Detaching lets the soldier fall on its own after the flyer dies.
        transform.SetParent(null);

        UpdatePolygonCollider2DSpriteShape updatePolygonCollider2DSpriteShape = GetComponent<UpdatePolygonCollider2DSpriteShape>();
        if (updatePolygonCollider2DSpriteShape) updatePolygonCollider2DSpriteShape.enabled = false;

        PolygonCollider2D[] polygonCollider2Ds = GetComponents<PolygonCollider2D>();
        foreach (PolygonCollider2D polygonCollider2D in polygonCollider2Ds) polygonCollider2D.enabled = false;

        // Score needs both the caller's countScore and this enemy's countScore flag.
        if (enemyDieArgs.countScore && countScore)
        {
            if (Player.instance) Player.instance.SendMessage("IncrementScore", scoreBonus);

            if (UserInterface.instance)
            {
                UserInterface.instance.ShowPointIndicator(transform.position + Vector3.left * 1, scoreBonus);
            }
        }
    }

    /// <summary>
    /// Spawns eight fragments and the explosion at explosionPositionOffset2, then removes the
    /// soldier.
    /// </summary>
    private void Destroy()
    {
        if (explosionFragmentPrefab)
        {
            for (int i = 0; i < 8; i++)
            {
                ExplosionFragment explosionFragment = Instantiate(explosionFragmentPrefab, (Vector2)transform.position + new Vector2(Random.Range(-0.25f, 0.75f), Random.Range(-3f, 0f)), Quaternion.identity);
                explosionFragment.velocity = new Vector2(Random.Range(-20, -2f), Random.Range(10f, 20f));
            }
        }

        //Boom!
        if (explosionPrefab2)
        {
            Instantiate(explosionPrefab2, transform.position + (Vector3)explosionPositionOffset2, Quaternion.identity);
        }
        Destroy(gameObject);
    }
}
