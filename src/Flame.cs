/*
 * A timed flame state machine started by TurnOn. TurningOn counts down, then triggers "Idle" and
 * switches to TurningOff with a 7 second timer. When that expires it triggers "Extinguish" and
 * rests in Off.
 */
using UnityEngine;

public class Flame : MonoBehaviour 
{
    public FlameState flameState = FlameState.Off;

    public enum FlameState
    {
        On,
        Off,
        TurningOn,
        TurningOff
    }
    
    public float activateTimeLeft;
    /// <summary>
    /// Static, so every flame shares the same off delay.
    /// </summary>
    private static float timeToDeactivate = 7.0f;
    public float deactivateTimeLeft;

    private Animator animator;

    private void Start()
    {
        animator = this.GetComponent<Animator>();
    }

	void Update () 
    {
		// Resting states do nothing; only TurnOn moves the flame out of Off.
		if (flameState == FlameState.On || flameState == FlameState.Off)
        {
            return;
        }

        // Turning on.
        if (flameState == FlameState.TurningOn)
        {
            if (activateTimeLeft > 0.0f)
            {
                activateTimeLeft -= Time.deltaTime;
                return;
            }

            else
            {
                // The state goes straight from TurningOn to TurningOff, and the "Idle" trigger
                // marks that switch.
                flameState = FlameState.TurningOff;
                deactivateTimeLeft = timeToDeactivate;

                // Set animator.
                if (animator)
                {
                    animator.SetTrigger("Idle");
                }
            }
        }

        // Turninig off.
        else if (flameState == FlameState.TurningOff)
        {
            if (deactivateTimeLeft > 0.0f)
            {
                deactivateTimeLeft -= Time.deltaTime;
            }

            else
            {
                flameState = FlameState.Off;

                // Set animator.
                if (animator)
                {
                    animator.SetTrigger("Extinguish");
                }
            }
        }
	}
    
    // Turn on.
    public void TurnOn(float timeToTurnOn)
    {
        // Calling again restarts the countdown, even from TurningOff.
        activateTimeLeft = timeToTurnOn;
        flameState = FlameState.TurningOn;
    }
}
