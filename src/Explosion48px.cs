/*
 * Gives 48px explosions the same once-per-Time.time gate as the 16px one. The static timestamp
 * here is separate, so a small and a large explosion in the same frame can both play.
 */
using UnityEngine;

/// <summary>
/// Handles small explosion animation.
/// </summary>
public class Explosion48px : PlayAudioSource
{
    private static float timeOfLastExplosion;

    public override void Start()
    {
        if (timeOfLastExplosion < Time.time)
        {
            timeOfLastExplosion = Time.time;
            base.Start();
        }
    }

    public override void Awake()
    {
        if (timeOfLastExplosion < Time.time)
        {
            timeOfLastExplosion = Time.time;
            base.Awake();
        }
    }
}
