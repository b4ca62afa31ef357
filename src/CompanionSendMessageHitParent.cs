/*
 * Forwards hits and deaths from a child collider to its parent through SendMessage, and ignores
 * parents without a receiver. While an Enemy trigger overlaps, one damage is sent each physics
 * step. Entering a Kill All trigger sends a LaserCannon death.
 */
using UnityEngine;

public class CompanionSendMessageHitParent : MonoBehaviour
{
    public void Hit(int damage)
    {
        transform.parent.SendMessage("Hit", damage, SendMessageOptions.DontRequireReceiver);
    }

    public void Die(CompanionDieArgs companionDieArgs)
    {
        transform.parent.SendMessage("Die", companionDieArgs, SendMessageOptions.DontRequireReceiver);
    }

	void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Kill All"))
        {
            CompanionDieArgs companionDieArgs = new CompanionDieArgs();
            companionDieArgs.deathType = collision.CompareTag("Kill All") ? Globals.DeathType.LaserCannon : Globals.DeathType.Normal;
            Die(companionDieArgs);
        }
    }

	void OnTriggerStay2D(Collider2D collision)
	{
        if (collision.CompareTag("Enemy"))
        {
            Hit(1);
        }
    }
}
