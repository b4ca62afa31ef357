/*
 * Small actions that shake the camera, spawn a prefab at this object's position or play audio;
 * none is called in the code here, so each runs only when invoked by name from elsewhere.
 */
using UnityEngine;

public class AnimationEvents : MonoBehaviour
{
    [Header("ShakeCamera() Settings")]
    public float shakeAmount;

    [Header("SpawnGameObject() Settings")]
    public GameObject gameObjectToSpawn;

    [Header("AudioSource Settings")]
    public AudioSource audioSourceToPlay;
    public AudioSource[] audioSourcesToPlay;
    /// <summary>
    /// Static, so every instance shares one timestamp: Time.time does not change within a frame, so
    /// only the first PlayAudioSource call across all instances plays in that frame.
    /// </summary>
    private static float timeOfLastAudioSourcePlay;

    void ShakeCamera()
    {
        CameraFollow.Shake(shakeAmount);
    }

    void SpawnGameObject()
    {
        if (gameObjectToSpawn && !GameController.levelCompleted) Instantiate(gameObjectToSpawn, transform.position, Quaternion.identity);
    }

    void PlayAudioSource()
    {
        if (audioSourceToPlay && Sound.soundsEnabled && timeOfLastAudioSourcePlay < Time.time)
        {
            timeOfLastAudioSourcePlay = Time.time;
            audioSourceToPlay.Play();
        }
    }

    void PlayAudioSourceFromList(int audioSourceIndex)
    {
        if (audioSourcesToPlay[audioSourceIndex] && Sound.soundsEnabled)
            audioSourcesToPlay[audioSourceIndex].Play();
    }
}
