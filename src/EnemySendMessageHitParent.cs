/*
 * Acts as a child hitbox that forwards hits and deaths to its parent through SendMessage. A
 * grenade impact deals 3 damage, at most once per grenade object. Kill All and Trap All triggers
 * kill the parent with destruction and no score, if the matching flags allow it.
 */
using UnityEngine;

/// <summary>
/// Handles enemy send message hit behaviour.
/// </summary>
public class EnemySendMessageHitParent : MonoBehaviour
{
    public EnemyType enemyType;

    private bool grenadeHit;
    private GameObject objectCausedLastHit;

    [Header("Accept damage from:")]
    public bool damageFromGrenades = true;
    public bool damageFromTraps = true;

    public enum EnemyType
    {
        Enemy,
        Boss
    }

    /// <summary>
    /// A boss parent receives the GrenadeHit flag before Hit, so it can tell the damage source. The
    /// flag is cleared right away, so the next hit counts as ordinary.
    /// </summary>
    public void Hit(int damage)
    {
        if (enemyType == EnemyType.Boss)
        {
            transform.parent.SendMessage("GrenadeHit", grenadeHit, SendMessageOptions.DontRequireReceiver);
            grenadeHit = false;
        }
        transform.parent.SendMessage("Hit", damage, SendMessageOptions.DontRequireReceiver);
    }

    public void Die(EnemyDieArgs enemyDieArgs)
    {
        transform.parent.SendMessage("Die", enemyDieArgs, SendMessageOptions.DontRequireReceiver);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Grenade Impact"))
        {
            if (damageFromGrenades)
            {
                // The skip stops one grenade impact from dealing damage twice. The flag is set
                // only for a counted hit, so a later ordinary hit is not taken for a grenade's.
                if (objectCausedLastHit && objectCausedLastHit == collision.gameObject)
                {
                    return;
                }

                grenadeHit = true;
                objectCausedLastHit = collision.gameObject;

                int damage = 3;
                Hit(damage);
            }
        }
        else if (collision.CompareTag("Kill All") || collision.CompareTag("Trap All"))
        {
            if (damageFromTraps)
            {
                // Kill All deaths are reported as GrenadeExplosion and Trap All deaths as Normal.
                Die(new EnemyDieArgs()
                {
                    countScore = false,
                    destroyGameObject = true,
                    deathType = collision.CompareTag("Kill All") ? Globals.DeathType.GrenadeExplosion : Globals.DeathType.Normal
                });
            }
        }
    }
}
