/*
 * Spins the object about one of its own axes at rotateAmount degrees per second; the default of 0
 * leaves it still.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
    public RotateAxis rotateAxis;
    public float rotateAmount = 0f;

    public enum RotateAxis
    {
        X,
        Y,
        Z,
    }

    void Update()
    {
        if (rotateAxis == RotateAxis.X)
        {
            transform.Rotate(Vector3.right * rotateAmount * Time.deltaTime);
        }
        else if (rotateAxis == RotateAxis.Y)
        {
            transform.Rotate(Vector3.up * rotateAmount * Time.deltaTime);
        }
        else if (rotateAxis == RotateAxis.Z)
        {
            transform.Rotate(Vector3.forward * rotateAmount * Time.deltaTime);
        }
    }
}
