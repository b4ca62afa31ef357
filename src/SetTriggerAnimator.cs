/*
 * Fires an Animator trigger after a random delay and plays an optional AudioSource, but only while
 * Sound.soundsEnabled is on.
 */
using UnityEngine;

public class SetTriggerAnimator : MonoBehaviour
{
  public float minTimeInterval = 5f;
  public float maxTimeInterval = 10f;
  public string triggerName;
  public AudioSource audioSourceToPlay;
  private Animator animator;

  private void Start()
  {
    this.animator = this.GetComponent<Animator>();
    // Invoke is one-shot and nothing reschedules it, so the trigger fires once per Start. With the
    // defaults that is some moment between 5 and 10 seconds later.
    this.Invoke("SetTrigger", Random.Range(this.minTimeInterval, this.maxTimeInterval));
  }

  private void SetTrigger()
  {
    if (this.animator)
      this.animator.SetTrigger(this.triggerName);
    if (!(this.audioSourceToPlay && Sound.soundsEnabled))
      return;
    this.audioSourceToPlay.Play();
  }
}
