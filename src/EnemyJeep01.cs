/*
 * Drives a jeep that settles near x -9 or 9, depending on which side of the player it starts, and
 * keeps drifting within one unit of that spot. Only the gun facing the player is allowed to fire.
 * Die calls the base death, then kills both gunners with score and destruction requested, and
 * sprays fragments.
 */
using UnityEngine;

/// <summary>
/// Handles EnemyJeep01 behaviour.
/// </summary>
public class EnemyJeep01 : Enemy
{
    /// <summary>
    /// This value is shared by all jeeps. Each jeep takes two orders, with the body one below both
    /// wheels.
    /// </summary>
    public static int lastUsedSortingOrder;

    [Header("Wheels Renderer")]
    public SpriteRenderer frontWheelRenderer;
    public SpriteRenderer rearWheelRenderer;

    [Header("Frontal Gun")]
    public EnemyJeep01FrontalGun frontalGun;

    [Header("Rear Gunner")]
    public Enemy05 rearGunner;

    private float currentVelocity;
    private float targetXPosition;
    private float targetXVariablePosition;

    public override void Start()
    {
        base.Start();

        if (spriteRenderer)
        {
            lastUsedSortingOrder += 2;
            spriteRenderer.sortingOrder = lastUsedSortingOrder - 1;
            if (frontWheelRenderer) frontWheelRenderer.sortingOrder = lastUsedSortingOrder;
            if (rearWheelRenderer) rearWheelRenderer.sortingOrder = lastUsedSortingOrder;
        }

        if (Player.instance)
        {
            // Left of the player, the jeep goes to -9 and the frontal gun fires; right of the
            // player, it goes to 9 and the rear gunner fires. At an equal x neither branch runs,
            // so the target stays 0 and the canAttack values are left as they were.
            if (transform.position.x < Player.instance.transform.position.x)
            {
                targetXPosition = -9;
                frontalGun.canAttack = true;
                rearGunner.canAttack = false;
            }
            else if (transform.position.x > Player.instance.transform.position.x)
            {
                targetXPosition = 9;
                frontalGun.canAttack = false;
                rearGunner.canAttack = true;
            }
        }
        else if (transform.position.x < 0)
        {
            // With no player, the jeep still picks a side by the sign of x, but neither gun may
            // fire.
            targetXPosition = -9;
            frontalGun.canAttack = false;
            rearGunner.canAttack = false;
        }
        else if (transform.position.x > 0)
        {
            targetXPosition = 9;
            frontalGun.canAttack = false;
            rearGunner.canAttack = false;
        }
        targetXVariablePosition = targetXPosition;
    }

    void Update()
    {
        if (isAlive)
        {
            // Horizontal movement...
            transform.position = new Vector2(Mathf.SmoothDamp(transform.position.x, targetXVariablePosition, ref currentVelocity, 1, 5, Time.deltaTime), transform.position.y);

            if (Utils.FloatIsAlmostEqual(transform.position.x, targetXVariablePosition, 0.01f))
            {
                // Picks the next target within one unit of the base position; for example, a base
                // of -9 gives a value from -10 to -8.
                targetXVariablePosition = Random.Range(targetXPosition - 1, targetXPosition + 1);
            }
        }
    }

    public override void Die(EnemyDieArgs enemyDieArgs)
    {
        if (isAlive)
        {
            base.Die(enemyDieArgs);

            if (frontalGun)
            {
                // Setting disableGameObject to false before each Die lets destroyGameObject, not
                // disabling, decide what happens to the gun.
                frontalGun.disableGameObject = false;
                frontalGun.Die(new EnemyDieArgs() { countScore = true, deathType = Globals.DeathType.Normal, destroyGameObject = true });
            }

            if (rearGunner)
            {
                rearGunner.disableGameObject = false;
                rearGunner.Die(new EnemyDieArgs() { countScore = true, deathType = Globals.DeathType.Normal, destroyGameObject = true });
            }

            if (explosionFragmentPrefab)
            {
                for (int i = 0; i < 8; i++)
                {
                    // Fragments spread three units to either side and sit 0.5 to 1.5 units above
                    // the jeep.
                    ExplosionFragment explosionFragment = Instantiate(explosionFragmentPrefab, transform.position + new Vector3(Random.Range(-3, 3f), Random.Range(0.5f, 1.5f)), Quaternion.identity);
                    explosionFragment.velocity = new Vector2(Random.Range(-20, 0f), Random.Range(10f, 20f));
                }
            }

            if (enemyDieArgs.countScore && countScore)
            {
                if (UserInterface.instance)
                {
                    UserInterface.instance.ShowPointIndicator(transform.position + Vector3.up * 2, scoreBonus);
                }
            }
        }
    }
}
