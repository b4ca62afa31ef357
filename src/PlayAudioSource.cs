using UnityEngine;

/// <summary>
/// Plays this object's AudioSource once when the effect appears, if sounds are enabled. Both Awake
/// and Start try, so a subclass that skips one still plays from the other.
/// </summary>
public class PlayAudioSource : MonoBehaviour
{
    private bool played;

    public virtual void Awake()
    {
        Play();
    }

    public virtual void Start()
    {
        Play();
    }

    private void Play()
    {
        if (played || !Sound.soundsEnabled)
        {
            return;
        }

        AudioSource audioSource = GetComponent<AudioSource>();

        if (audioSource)
        {
            audioSource.Play();
            played = true;
        }
    }
}
