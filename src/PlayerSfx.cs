/*
 * Plays the player's sound effects through one AudioSource per SfxType, giving each play a random
 * pitch between minPitch and maxPitch so that repeated sounds vary. Awake publishes the component
 * as the static instance so callers need no reference to it. Nothing plays while
 * Sound.soundsEnabled is false.
 */
using UnityEngine;

public class PlayerSfx : MonoBehaviour
{
    public enum SfxType
    {
        FireBullet1,
        FireBullet2,
        FireBullet3,
        FireBullet4,
        Footstep,
        Hurt,
        Jump,
        Land,
    }

    [Header("Sound Effects")]
    public AudioSource audioSourceFireBullet1;
    public AudioSource audioSourceFireBullet2;
    public AudioSource audioSourceFireBullet3;
    public AudioSource audioSourceFireBullet4;
    public AudioSource audioSourceFootstep;
    public AudioSource audioSourceHurt;
    public AudioSource audioSourceJump;
    public AudioSource audioSourceLand;

    [Header("Pitch Variation")]
    public float minPitch = .95f;
    public float maxPitch = 1.05f;

    /// <summary>
    /// Overwritten by each Awake, so if two of these components exist, the one that woke last is
    /// used.
    /// </summary>
    public static PlayerSfx instance;

    void Awake()
    {
        instance = this;
    }

    public void PlaySfx(SfxType sfxType)
    {
        if (Sound.soundsEnabled)
        {
            switch (sfxType)
            {
                case SfxType.FireBullet1:
                    PlayAudioSource(audioSourceFireBullet1);
                    break;
                case SfxType.FireBullet2:
                    PlayAudioSource(audioSourceFireBullet2);
                    break;
                case SfxType.FireBullet3:
                    PlayAudioSource(audioSourceFireBullet3);
                    break;
                case SfxType.FireBullet4:
                    PlayAudioSource(audioSourceFireBullet4);
                    break;
                case SfxType.Footstep:
                    PlayAudioSource(audioSourceFootstep);
                    break;
                case SfxType.Hurt:
                    PlayAudioSource(audioSourceHurt);
                    break;
                case SfxType.Jump:
                    PlayAudioSource(audioSourceJump);
                    break;
                case SfxType.Land:
                    PlayAudioSource(audioSourceLand);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Unassigned sources are skipped. Calling Play on a source that is already playing restarts
    /// it.
    /// </summary>
    private void PlayAudioSource(AudioSource audioSource)
    {
        if (audioSource)
        {
            // With the defaults, the pitch is between 0.95 and 1.05, which is within 5% of normal.
            audioSource.pitch = Random.Range(minPitch, maxPitch);
            audioSource.Play();
        }
    }
}
