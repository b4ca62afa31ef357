/*
 * Passes Hit(hitPoint) on to the parent object, and while its trigger overlaps an "Enemy Shield"
 * it sends Hit with Vector2.zero on every physics step.
 */
using UnityEngine;

public class PlayerSendMessageHitParent : MonoBehaviour
{
    public void Hit(Vector2 hitPoint)
    {
        transform.parent.SendMessage("Hit", hitPoint, SendMessageOptions.DontRequireReceiver);
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.CompareTag("Enemy Shield"))
        {
            Hit(Vector2.zero);
        }
    }
}
