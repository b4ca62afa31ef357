/*
 * Eases the object each frame toward a point 1.5 units above where it started, closing 5 ×
 * deltaTime of the remaining gap, about 8% per frame at 60 fps.
 */
using UnityEngine;

public class LerpAndDestroy : MonoBehaviour
{
    private Vector3 targetPosition;
    private void Start()
    {
        targetPosition = transform.position + Vector3.up * 1.5f;
    }

    private void Update()
    {
        transform.position = Vector3.Lerp(transform.position, targetPosition, 5.0f * Time.deltaTime);
    }
}
