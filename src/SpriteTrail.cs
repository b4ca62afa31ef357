/*
 * Spawns a copy of a prefab at its position every timeBetweenObjectSpawns seconds, plus one more
 * when destroyed. It destroys itself after a random lifetime drawn from minMaxTimer. Each copy
 * gets the next sorting order, so later pieces draw over earlier ones.
 */
using UnityEngine;

public class SpriteTrail : FallingObject
{
  /// <summary>
  /// Starting at short.MinValue puts the pieces below sprites with the default order 0, and the
  /// value counts up from there.
  /// </summary>
  private short sortingOrder = short.MinValue;
  public GameObject objectPrefab;
  public float timeBetweenObjectSpawns = 0.05f;
  private float timeForNextObjectSpawn;
  public Vector2 minMaxTimer;

  private void Start()
  {
    Object.Destroy(this.gameObject, Random.Range(this.minMaxTimer.x, this.minMaxTimer.y));
  }

  public override void Update()
  {
    if (this.timeForNextObjectSpawn > 0f)
    {
      this.timeForNextObjectSpawn -= Time.deltaTime;
    }
    else
    {
      // Adding the interval instead of resetting keeps the overshoot, e.g. -0.01 becomes 0.04 with
      // the default 0.05. The timer starts at 0, so the first piece spawns on the first Update.
      this.timeForNextObjectSpawn += this.timeBetweenObjectSpawns;
      if (this.objectPrefab != null)
      {
        Object.Instantiate(this.objectPrefab, this.transform.position, Quaternion.identity).GetComponent<SpriteRenderer>().sortingOrder = this.sortingOrder;
        ++this.sortingOrder;
      }
    }
  }

  /// <summary>
  /// Leaves one last piece at the position where the object was destroyed, but none while its
  /// scene unloads.
  /// </summary>
  private void OnDestroy()
  {
    if (this.objectPrefab == null || !this.gameObject.scene.isLoaded)
      return;
    Object.Instantiate(this.objectPrefab, this.transform.position, Quaternion.identity).GetComponent<SpriteRenderer>().sortingOrder = this.sortingOrder;
    ++this.sortingOrder;
  }
}
