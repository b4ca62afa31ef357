/*
 * Ground walker that patrols on a Controller2D. Each frame it builds a velocity from moveSpeed and
 * gravity, moves, turns around at walls and, optionally, at ledges, and mirrors its sprite to the
 * controller's facing. Conveyor belt triggers add a horizontal push while it stands on them, and
 * entries and exits are counted so overlapping belts work. Its death adds a score popup below the
 * body.
 */
using UnityEngine;

[RequireComponent(typeof(Controller2D))]
public class Enemy01 : Enemy
{
    [Header("Movement Settings")]
    public float moveSpeed = -1.875f;
    public bool detectEdges = true;
    public LayerMask collisionMask;

    [Header("Gravity Settings")]
    public float gravity = -9.81f;

    public bool onEsteira;
    // Counts the belts overlapped now, so leaving one of two adjacent belts keeps the enemy on the other.
    int esteiraCount;
    public float esteiraSpeed = 4f;
    Vector2 velocity;
    Vector2 velocityEsteira;
    Controller2D controller;

    public override void Start()
    {
        base.Start();
        controller = GetComponent<Controller2D>();
    }

    void Update()
    {
        if (isAlive)
        {
            CalculateVelocity();
            // Gravity is applied in two halves around the move. With gravity -9.81 and a 0.02 s
            // frame, each half adds -0.0981, so the move uses about -0.098 and the frame ends at
            // about -0.196.
            MoveVertically();
            // The belt push only applies while grounded, so an airborne walker keeps its own
            // speed.
            if (onEsteira && controller.collisions.below)
            {
                velocityEsteira.x = esteiraSpeed;
                controller.Move((velocity + velocityEsteira) * Time.deltaTime, false);
            }
            else
            {
                controller.Move(velocity * Time.deltaTime, false);
            }
            MoveVertically();

            // A reversal takes effect in the next frame's CalculateVelocity.
            if (controller.collisions.left || controller.collisions.right)
            {
                moveSpeed = -moveSpeed;
            }

            // Clearing vertical speed on landing or on hitting a ceiling stops gravity from
            // building up while grounded.
            if (controller.collisions.above || controller.collisions.below)
            {
                velocity.y = 0;
            }

            if (detectEdges && controller.collisions.below)
            {
                // Casts 0.1 units down from the bottom corner on the side it is moving toward; no
                // ground there means a ledge, so it turns around.
                bool edgeDetector = Physics2D.Raycast((velocity.x < 0) ? controller.raycastOrigins.bottomLeft : controller.raycastOrigins.bottomRight, -Vector2.up, 0.1f, collisionMask);

                if (edgeDetector == false)
                    moveSpeed = -moveSpeed;
            }

            // Flips the sprite depending the controller's faceDir
            if (spriteRenderer)
                transform.localScale = new Vector3(controller.collisions.faceDir, 1, 1);
        }
    }

    // Gets a new velocity
    void CalculateVelocity()
    {
        velocity.x = (Vector3.right * moveSpeed).x;
    }

    // Calculates the new velocity based on gravity
    void MoveVertically()
    {
        velocity.y += (gravity * Time.deltaTime) / 2;
    }

    /// <summary>
    /// base.Die may schedule destruction, but Unity destroys objects at the end of the frame, so
    /// the position is still valid for the popup.
    /// </summary>
    public override void Die(EnemyDieArgs enemyDieArgs)
    {
        if (isAlive)
        {
            base.Die(enemyDieArgs);

            if (enemyDieArgs.countScore && countScore && UserInterface.instance)
            {
                UserInterface.instance.ShowPointIndicator((transform.position + Vector3.down * 0.5f), scoreBonus);
            }
        }
    }

    public override void OnTriggerEnter2D(Collider2D collision)
    {
        base.OnTriggerEnter2D(collision);
        if (collision.CompareTag("Conveyor Belt"))
        {
            // Each belt entry raises the counter, whatever the belt's direction.
            esteiraCount++;
            // The sign of esteiraSpeed follows the belt's direction; a second belt entered while
            // on one keeps the first one's direction.
            if (onEsteira == false)
            {
                onEsteira = true;
                esteiraSpeed = Mathf.Abs(esteiraSpeed);
            }
        }
        else if (collision.CompareTag("Conveyor Belt Reversed"))
        {
            esteiraCount++;
            if (onEsteira == false)
            {
                onEsteira = true;
                esteiraSpeed = -Mathf.Abs(esteiraSpeed);
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Conveyor Belt") || collision.CompareTag("Conveyor Belt Reversed"))
        {
            onEsteira = --esteiraCount > 0;
        }
    }
}
