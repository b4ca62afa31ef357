/*
 * Relays the player's trigger contact to the parent as a state change: entering sends ChangeState
 * with Enemy11.EnemyState.Attack, and leaving sends it with Patrol. DontRequireReceiver makes
 * parents without ChangeState ignore the message.
 */
using UnityEngine;

/// <summary>
/// Handles enemy send message change state behaviour.
/// </summary>
public class EnemySendMessageChangeStateParent : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            transform.parent.SendMessage("ChangeState", Enemy11.EnemyState.Attack, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            transform.parent.SendMessage("ChangeState", Enemy11.EnemyState.Patrol, SendMessageOptions.DontRequireReceiver);
        }
    }
}
