/*
 * Each frame, sets one local coordinate to a sine of time and leaves the other two unchanged.
 */
using UnityEngine;

public class SineWave : MonoBehaviour
{
  public SineWave.MoveDirection moveDirection = SineWave.MoveDirection.Vertical;
  public float magnitude = 0.5f;
  public float speed = 1.5f;
  public bool addOffset;
  public float offset;

  private void Start()
  {
    if (!this.addOffset)
      return;
    // The random phase keeps several instances out of step, and it overwrites any offset set in
    // the Inspector.
    this.offset = Random.Range(0.0f, 1000f);
  }

  private void Update()
  {
    if (this.moveDirection == SineWave.MoveDirection.Horizontal)
    {
      // With magnitude 0.5 and speed 1.5, x swings between -0.5 and 0.5 once every 2π/1.5 ≈ 4.19
      // s.
      this.transform.localPosition = new Vector3(Mathf.Sin((Time.time + this.offset) * this.speed) * this.magnitude, this.transform.localPosition.y, this.transform.localPosition.z);
    }
    else
    {
      if (this.moveDirection != SineWave.MoveDirection.Vertical)
        return;
      this.transform.localPosition = new Vector3(this.transform.localPosition.x, Mathf.Sin((Time.time + this.offset) * this.speed) * this.magnitude, this.transform.localPosition.z);
    }
  }

  public enum MoveDirection
  {
    Horizontal,
    Vertical,
  }
}
