/*
 * A boss bullet first flies upward under gravity until it starts to fall. It then holds in place
 * for a short time, turns on its trail and flies in a straight line toward the player's position
 * at speed 20. Each frame it moves, then ray-casts ahead along direction, and then along any extra
 * offset rays, and handles the first hit it finds.
 */
using UnityEngine;

public class Boss07Bullet : EnemyBullet
{
    private enum State { GoingUp, GoingDown }
    private State state;
    /// <summary>
    /// Hover time at the top of the arc before the dive starts.
    /// </summary>
    private float timeToAttack = 0.5f;

    public SpriteTrailStandAlone spriteTrail;

    public override void Update()
    {
        //INITIAL STATE
        if(state == State.GoingUp)
        {
            //CHECK IF START TO GO DOWN
            if(velocity.y < 0)
            {
                // Velocity is zeroed each frame at the top, but the gravity step makes velocity.y
                // negative again, so this branch runs each frame until the timer ends.
                velocity = Vector2.zero;

                if(timeToAttack > 0f)
                {
                    timeToAttack -= Time.deltaTime;
                }
                else
                {
                    state = State.GoingDown;

                    if(spriteTrail)
                    {
                        spriteTrail.ActivateTrail();
                    }
                }
            }
        }

        // Called before and after the move. While going up, each call adds half a gravity step, so
        // one full step per frame is split around the translation.
        CalculateVelocity(state);

        transform.Translate(velocity * Time.deltaTime);

        // Calculate velocity:
        CalculateVelocity(state);

        // The ray length is moveSpeed times the frame time plus 0.1, and it checks along the base
        // direction rather than along velocity.
        RaycastHit2D hitInfo = Physics2D.Raycast(transform.position, direction,
            moveSpeed * Time.deltaTime + 0.1f, mainCollisionMask.value);

        Debug.DrawRay(transform.position, velocity * Time.deltaTime, Color.red);

        if (hitInfo)
        {
            ProcessHit(hitInfo);
        }
        else
        {
            // The offset rays are only tried when the main ray misses, and the first of them to
            // hit ends the frame.
            foreach (BulletExtraRaycast extraRaycast in playerBulletExtraRaycasts)
            {
                RaycastHit2D extraRaycastHit = Physics2D.Raycast(transform.position +
                    new Vector3(extraRaycast.originPositionOffset.x, extraRaycast.originPositionOffset.y), 
                    direction, moveSpeed * Time.deltaTime + 0.1f, extraRaycast.extraRaycastCollisionsMask.value);

                Debug.DrawRay(transform.position + new Vector3(extraRaycast.originPositionOffset.x, extraRaycast.originPositionOffset.y), 
                    velocity * Time.deltaTime, Color.red);

                if (extraRaycastHit)
                {
                    ProcessHit(extraRaycastHit);
                    return;
                }
            }
        }
    }

    private void CalculateVelocity(State state)
    {
        if(state == State.GoingUp)
        {
            velocity.x = Mathf.MoveTowards(velocity.x, 0, Physics2D.gravity.x * Time.deltaTime / 2f);
            velocity.y = velocity.y + Physics2D.gravity.y * Time.deltaTime / 2f;
        }
        else if(state == State.GoingDown)
        {
            // The dive aims only while velocity is zero, so it locks onto the player's position on
            // the first dive frame and keeps that heading afterward.
            if(velocity == Vector2.zero)
            {
                velocity = (Vector2)(Player.instance.transform.position - transform.position).normalized * 20f;
            }
        }
    }
}
