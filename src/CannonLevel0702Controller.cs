/*
 * Controls a cannon enemy that fires on a repeating timer and rides a fixed distance ahead of the
 * camera's right view edge. Update counts down to each shot, sounds an alarm once per second
 * during the last 2.25 s, then triggers the animator's "Shoot" and schedules the next shot.
 * LateUpdate places it at the camera's right edge plus positionsOffset, capped at CameraFollow's
 * maxPosition.x. On death, the animator is told to cancel or end an attack, and the object is
 * destroyed two seconds later.
 */
using UnityEngine;

public class CannonLevel0702Controller : Enemy
{
    [Header("Position Settings")]
    public float positionsOffset;

    [Header("Attack Settings")]
    public Animator cannonAnimator;
    /// <summary>
    /// Seconds between shots. timeForNextLaserAttack holds the countdown and can be preset to delay
    /// the first shot.
    /// </summary>
    public float timeBetweenLaserAttacks = 10f;
    public float timeForNextLaserAttack;

    [Header("Audio Settings")]
    public AudioSource audioSourceAlarmSound;
    public AudioSource audioSourceCannonChangeSound;
    public AudioSource audioSourceCannonFireSound;

    private float timeForNextAlarmSound;

    private void Update()
    {
        if (!Globals.fading && isAlive)
        {
            if (timeForNextLaserAttack > 0)
            {
                timeForNextLaserAttack -= Time.deltaTime;

                // Alarm window: alarms play at about 2.25, 1.25 and 0.25 s before each shot.
                if (timeForNextLaserAttack < 2.25f)
                {
                    if (timeForNextAlarmSound > 0)
                    {
                        timeForNextAlarmSound -= Time.deltaTime;
                    }
                    else
                    {
                        timeForNextAlarmSound = 1f;

                        if (audioSourceAlarmSound && Sound.soundsEnabled)
                        {
                            audioSourceAlarmSound.Play();
                        }
                    }
                }
            }
            else
            {
                // Adding rather than assigning carries over the overshoot, so -0.02 becomes 9.98
                // and shots stay evenly spaced.
                timeForNextLaserAttack += timeBetweenLaserAttacks;
                // Reset so the next alarm window starts with an immediate alarm.
                timeForNextAlarmSound = 0;

                if (cannonAnimator)
                {
                    cannonAnimator.SetTrigger("Shoot");
                }
            }
        }
    }

    private void LateUpdate()
    {
        // The cannon sits at the camera's right half-width edge plus positionsOffset. Once that
        // point would pass maxPosition.x, it stays at maxPosition.x.
        if (CameraFollow.cameraPosition.x < CameraFollow.instance.maxPosition.x - Globals.MAIN_CAMERA_WIDTH - positionsOffset)
        {
            transform.position = new Vector3(CameraFollow.cameraPosition.x + Globals.MAIN_CAMERA_WIDTH + positionsOffset, transform.position.y, transform.position.z);
        }
        else
        {
            transform.position = new Vector3(CameraFollow.instance.maxPosition.x, transform.position.y, transform.position.z);
        }
    }

    public override void Die(EnemyDieArgs enemyDieArgs) {

        // Cleared before base.Die receives the args. This method destroys the object itself two
        // seconds later.
        enemyDieArgs.destroyGameObject = false;

        base.Die(enemyDieArgs);

		if (cannonAnimator)
		{
            // A shot in preparation is cancelled and one being fired is ended. In any other state,
            // no trigger is set.
            if (cannonAnimator.GetCurrentAnimatorStateInfo(0).IsName("Cannon - Level 07-02 - Preparation"))
            {
		        cannonAnimator.SetTrigger("Cancel Attack");
            }
            else if (cannonAnimator.GetCurrentAnimatorStateInfo(0).IsName("Cannon - Level 07-02 - Attack"))
            {
		        cannonAnimator.SetTrigger("End Attack");
            }
		}

        Destroy (gameObject, 2f);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        // The inherited explosion instances are removed along with the cannon.
        if (explosionInstance1)
        {
            Destroy(explosionInstance1);
        }

        if (explosionInstance2)
        {
            Destroy(explosionInstance2);
        }
    }
}
