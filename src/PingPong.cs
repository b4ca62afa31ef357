using UnityEngine;

/// <summary>
/// Moves this object's local position back and forth between the offsets pos1 and pos2 from where
/// it starts. Each leg takes 1/speed seconds.
/// </summary>
public class PingPong : MonoBehaviour
{
    public Vector3 pos1;
    public Vector3 pos2;
    public float speed = 1;
    public bool useTimeOffset;
    public float timeOffset;

    private Vector3 startPosition;

    private void Start()
    {
        startPosition = transform.localPosition;

        if (useTimeOffset)
        {
            // A zero offset is replaced with a random one so that several objects do not move in
            // step.
            if (timeOffset == 0)
            {
                timeOffset = Random.Range(0f, 1000f);
            }
        }
    }

    /// <summary>
    /// pos1 and pos2 are read every frame, so changing them takes effect at once.
    /// </summary>
    private void Update()
    {
        transform.localPosition = Vector3.Lerp(startPosition + pos1, startPosition + pos2, Mathf.PingPong((Time.time + timeOffset) * speed, 1f));
    }
}
