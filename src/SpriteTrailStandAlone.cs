/*
 * Draws a trail of afterimages. While active, a coroutine creates a GameObject every
 * timeBetweenSpawns seconds that copies this object's transform, sprite, flips and sorting layer,
 * and adds a FadeOutAndDestroy component to it. ActivateTrail and DeactivateTrail start and stop
 * that coroutine by name and set the active flag it loops on.
 */
using System.Collections;
using UnityEngine;

public class SpriteTrailStandAlone : MonoBehaviour
{
  public bool active = true;
  public float timeBetweenSpawns = 0.25f;
  public int sortingOrder;
  private SpriteRenderer spriteRenderer;
  private float timeForNextSpawn;

  private void Start()
  {
    this.spriteRenderer = this.GetComponent<SpriteRenderer>();
    // Falls back to a child renderer for setups where the sprite sits on a child object. DrawTrail
    // reads this renderer again on every spawn.
    if (!this.spriteRenderer)
      this.spriteRenderer = this.GetComponentInChildren<SpriteRenderer>();
    this.timeForNextSpawn = this.timeBetweenSpawns;
    if (!this.enabled)
      return;
    this.StartCoroutine("DrawTrail");
  }

  public void ActivateTrail()
  {
    this.active = true;
    this.StartCoroutine("DrawTrail");
  }

  public void DeactivateTrail()
  {
    this.active = false;
    this.StopCoroutine("DrawTrail");
  }

  private IEnumerator DrawTrail()
  {
    // The flag is checked once per spawn, so clearing active without stopping the coroutine lets
    // the current wait finish before the loop exits.
    while (this.active)
    {
      GameObject trail = new GameObject("New Sprite Trail");
      trail.transform.position = this.transform.position;
      trail.transform.rotation = this.transform.rotation;
      trail.transform.localScale = this.transform.localScale;
      trail.AddComponent<FadeOutAndDestroy>();
      trail.AddComponent<SpriteRenderer>();
      SpriteRenderer trailRenderer = trail.GetComponent<SpriteRenderer>();
      trailRenderer.flipX = this.spriteRenderer.flipX;
      trailRenderer.flipY = this.spriteRenderer.flipY;
      trailRenderer.sprite = this.spriteRenderer.sprite;
      trailRenderer.sortingLayerName = this.spriteRenderer.sortingLayerName;
      trailRenderer.sortingOrder = this.sortingOrder;
      ++this.sortingOrder;
      // Wraps the order back to 0 just before it would overflow int.
      if (this.sortingOrder > int.MaxValue - 1)
        this.sortingOrder = 0;
      yield return new WaitForSeconds(this.timeBetweenSpawns);
    }
  }
}
