/*
 * Moves a capsule under gravity through its Controller2D and pushes it sideways while it stands on
 * a conveyor belt. The belt trigger callbacks keep onEsteira and esteiraSpeed up to date, and
 * Update reads them. Once the capsule is grounded below y -8, it may spawn gameObjectToSpawn (only
 * if the level is not completed) and then destroys itself.
 */
using UnityEngine;

/// <summary>
/// Handles enemy capsule behaviour.
/// </summary>
[RequireComponent(typeof(Controller2D))]
public class EnemyCapsule : MonoBehaviour
{
    private float gravity = -9.81f;
    Controller2D controller;
    Vector2 velocity;

    public float esteiraSpeed = 4;
    public bool onEsteira = false;
    // Counts the belts overlapped now, so leaving one of two adjacent belts keeps the capsule on the other.
    int esteiraCount;
    Vector2 velocityEsteira;
    
    public GameObject gameObjectToSpawn;


    void Start()
    {
        controller = GetComponent<Controller2D>();
    }

    void Update()
    {
        // Gravity is applied in two half steps, one before the move and one after. For example,
        // with deltaTime 0.02 each call adds -0.0981, so the move uses the average velocity over
        // the frame.
        MoveVertically();

        if (onEsteira && controller.collisions.below)
        {
            velocityEsteira.x = esteiraSpeed;
            // The belt push is added only while grounded, and velocityEsteira.y is never set, so
            // the belt changes only horizontal motion.
            controller.Move((velocity + velocityEsteira) * Time.deltaTime);
        }
        else
        {
            controller.Move(velocity * Time.deltaTime);
        }

        MoveVertically();

        if (controller.collisions.below)
        {
            // Below y -8 a landing removes the capsule instead of resting it, so velocity.y is not
            // reset on this path.
            if (transform.position.y < -8)
            {
                if (gameObjectToSpawn && !GameController.levelCompleted)
                {
                    Instantiate(gameObjectToSpawn, transform.position, Quaternion.identity);
                }

                Destroy(gameObject);
            }
            else
            {
                // Zeroing vertical speed on ground contact stops the downward velocity from
                // building up frame after frame while the capsule rests.
                velocity.y = 0;
            }
        }
    }

    void MoveVertically()
    {
        // Adds half of this frame's gravity. Update calls it on both sides of the move, so each
        // frame gets the full gravity step.
        velocity.y += gravity * Time.deltaTime / 2;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Conveyor Belt"))
        {
            esteiraCount++;
            // The first belt entered sets the direction; overlapping a second belt does not flip
            // it.
            if (!onEsteira)
            {
                onEsteira = true;
                // Taking Abs makes the direction positive even if a reversed belt had left the
                // speed negative.
                esteiraSpeed = Mathf.Abs(esteiraSpeed);
            }
        }
        else if (collision.CompareTag("Conveyor Belt Reversed"))
        {
            esteiraCount++;
            if (!onEsteira)
            {
                onEsteira = true;
                // This mirrors the normal belt case, so a reversed belt forces a negative speed
                // whatever the current sign.
                esteiraSpeed = -Mathf.Abs(esteiraSpeed);
            }
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Conveyor Belt") || collision.CompareTag("Conveyor Belt Reversed"))
        {
            // The decrement runs first. For example, with two overlapping belts the count goes
            // from 2 to 1 and the capsule stays on; the next exit takes it to 0 and turns
            // onEsteira off.
            onEsteira = --esteiraCount > 0;
        }
    }
}
