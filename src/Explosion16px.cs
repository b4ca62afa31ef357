/*
 * Plays PlayAudioSource's startup in Awake and in Start only when Time.time has advanced past the
 * last recorded small explosion. When several are spawned within one frame, only the first runs
 * the base logic. The timestamp is static, so it is shared by all Explosion16px instances.
 */
using UnityEngine;

/// <summary>
/// Handles small explosion animation.
/// </summary>
public class Explosion16px : PlayAudioSource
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
