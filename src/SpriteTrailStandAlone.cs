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
    this.spriteRenderer = (SpriteRenderer) ((Component) this).GetComponent<SpriteRenderer>();
    // Falls back to a child renderer. If neither exists, DrawTrail throws when it reads the
    // renderer.
    if (!(bool) (Object) this.spriteRenderer)
      this.spriteRenderer = (SpriteRenderer) ((Component) this).GetComponentInChildren<SpriteRenderer>();
    this.timeForNextSpawn = this.timeBetweenSpawns;
    // A disabled component does not start the trail, and ActivateTrail must start it later.
    if (!((Behaviour) this).enabled)
      return;
    ((MonoBehaviour) this).StartCoroutine("DrawTrail");
  }

  /// <summary>
  /// Calling this while the trail is already running starts a second coroutine, which doubles the
  /// spawns.
  /// </summary>
  public void ActivateTrail()
  {
    this.active = true;
    ((MonoBehaviour) this).StartCoroutine("DrawTrail");
  }

  /// <summary>
  /// Stopping by name ends every DrawTrail coroutine on this behaviour.
  /// </summary>
  public void DeactivateTrail()
  {
    this.active = false;
    ((MonoBehaviour) this).StopCoroutine("DrawTrail");
  }

  /// <summary>
  /// Each copy is a snapshot of the current sprite, flips, transform and sorting layer.
  /// FadeOutAndDestroy is added to it.
  /// </summary>
  private IEnumerator DrawTrail()
  {
    while (this.active)
    {
      GameObject gameObject = new GameObject("New Sprite Trail");
      gameObject.transform.position = ((Component) this).transform.position;
      gameObject.transform.rotation = ((Component) this).transform.rotation;
      gameObject.transform.localScale = ((Component) this).transform.localScale;
      gameObject.AddComponent<FadeOutAndDestroy>();
      gameObject.AddComponent<SpriteRenderer>();
      SpriteRenderer component1 = (SpriteRenderer) gameObject.GetComponent<SpriteRenderer>();
      component1.flipX = this.spriteRenderer.flipX;
      component1.flipY = this.spriteRenderer.flipY;
      component1.sprite = this.spriteRenderer.sprite;
      SpriteRenderer component2 = component1;
      ((Renderer) component2).sortingLayerName = ((Renderer) this.spriteRenderer).sortingLayerName;
      ((Renderer) component2).sortingOrder = this.sortingOrder;
      ++this.sortingOrder;
      // This check resets the order to 0 once it reaches int.MaxValue, before the next increment
      // can overflow.
      if (this.sortingOrder > int.MaxValue - 1)
        this.sortingOrder = 0;
      // timeBetweenSpawns is read every loop, so changes take effect from the next wait.
      yield return (object) new WaitForSeconds(this.timeBetweenSpawns);
    }
  }
}
