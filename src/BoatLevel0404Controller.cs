/*
 * Moves a boat horizontally to x 0 once the player steps on it. While the player stays inside its
 * trigger, it carries them by the same per-frame offset.
 */
using UnityEngine;

public class BoatLevel0404Controller : MonoBehaviour
{
    public bool isActive;

    [Header("Movement Settings")]
    public float maxMoveSpeed;
    public float moveSpeed;
    [HideInInspector]
    public Vector3 targetPosition;
    [Header("GameObjects to Activate")]
    public GameObject playerDelimiter;
    private Player player;
    private Vector3 velocity;

    // Start is called before the first frame update
    void Start()
    {
        targetPosition = new Vector3(0, transform.position.y, transform.position.z);
    }

    // Update is called once per frame
    void Update()
    {
        if (isActive)
        {
            // Speed ramps by 2 units per second each second, so going from 0 to a max of 5 takes
            // 2.5 seconds.
            moveSpeed = Mathf.MoveTowards(moveSpeed, maxMoveSpeed, 2 * Time.deltaTime);
            // MoveTowards clamps the step, so the last frame lands exactly on the target and the
            // equality check below can end the trip.
            velocity = Vector3.MoveTowards(transform.position, targetPosition, moveSpeed * Time.deltaTime) - transform.position;
            transform.Translate(velocity);
            if (player) player.transform.Translate(velocity);
            if (transform.position == targetPosition) isActive = false;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            player = collision.GetComponent<Player>();
            // Only starts if not already at the target, so the boat makes a single trip.
            if (!isActive && transform.position != targetPosition) isActive = true;
            if (playerDelimiter) playerDelimiter.SetActive(true);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Player")) player = null;
    }
}
