/*
 * Plays the named Animator state from a random normalized point between 0 and 1, so copies don't
 * animate in sync.
 */
using UnityEngine;

public class StartAnimationAtRandomTime : MonoBehaviour
{
  public Animator animator;
  public string stateNameHash;

  private void Start()
  {
    if (!this.animator)
      this.animator = this.GetComponent<Animator>();
    if (!this.animator)
      return;
    this.animator.Play(this.stateNameHash, -1, Random.Range(0.0f, 1f));
  }
}
