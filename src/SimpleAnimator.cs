/*
 * Loops a SpriteRenderer through a list of sprites at frameRate frames per second, wrapping from
 * the last sprite back to the first.
 */
using System.Collections.Generic;
using UnityEngine;

public class SimpleAnimator : MonoBehaviour
{
  public List<Sprite> animationFrames = new List<Sprite>();
  public float frameRate;
  private SpriteRenderer spriteRenderer;
  private int frameIndex;
  private float timeBetweenFrames;
  private float timeForNextFrame;

  private void Start()
  {
    this.spriteRenderer = this.GetComponent<SpriteRenderer>();
    // A frameRate of 10 gives 0.1 s per frame. A frameRate of 0 gives infinity, so the frame never
    // advances.
    this.timeBetweenFrames = 1f / this.frameRate;
    this.timeForNextFrame = this.timeBetweenFrames;
  }

  private void Update()
  {
    if (this.timeForNextFrame > 0f)
    {
      this.timeForNextFrame -= Time.deltaTime;
    }
    else
    {
      this.timeForNextFrame = this.timeBetweenFrames;
      // The first advance moves the index from 0 to 1, so sprite 0 appears only after the first
      // wrap.
      if (this.frameIndex < this.animationFrames.Count - 1)
        ++this.frameIndex;
      else
        this.frameIndex = 0;
      this.spriteRenderer.sprite = this.animationFrames[this.frameIndex];
    }
  }
}
