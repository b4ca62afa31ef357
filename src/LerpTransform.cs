/*
 * Detaches from its parent at start, then eases toward that former parent's position each frame;
 * with no parent, or once the parent is destroyed, it stays still.
 */
using UnityEngine;

public class LerpTransform : MonoBehaviour
{
    /// <summary>
    /// Each frame closes t × deltaTime of the gap; Vector3.Lerp clamps that to 1, so the object
    /// snaps onto the target when it reaches 1.
    /// </summary>
    public float t = 5.0f;
    private Transform targetTransform;
    private void Start()
    {
        targetTransform = transform.parent;
        transform.SetParent(null);
    }
    private void Update()
    {
        if (targetTransform)
        {
            transform.position = Vector3.Lerp(transform.position, targetTransform.position, t * Time.deltaTime);
        }
    }
}
