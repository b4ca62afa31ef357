/*
 * Keeps a three-tile background looping sideways behind the camera. The parent follows the
 * camera's x movement, scaled by paralaxSpeed. When the camera comes within viewZone of the
 * outermost tile, the tile at the opposite end is moved past it. leftIndex and rightIndex track
 * which array entries are currently outermost and wrap around the array.
 */
using UnityEngine;

public class ParallaxHorizontal : MonoBehaviour
{
    public float backgroundSize;
    public float paralaxSpeed;

    private Transform cameraTransform;
    public Transform[] layers;
    private float viewZone = 10;
    private float lastCameraX;
    private int leftIndex;
    /// <summary>
    /// Matches Start, which lays out entry 0 on the left and entry 2 on the right; the array needs
    /// at least three entries.
    /// </summary>
    private int rightIndex = 2;

    private void Start ()
    {
        cameraTransform = Camera.main.transform;
        lastCameraX = cameraTransform.position.x;

        layers[0].localPosition = new Vector3(-backgroundSize, 0, 0);
        layers[1].localPosition = new Vector3(0, 0, 0);
        layers[2].localPosition = new Vector3(backgroundSize, 0, 0);
    }

    private void LateUpdate ()
    {
        float deltaX = cameraTransform.position.x - lastCameraX;
        // A speed of 1 moves the tiles with the camera so they look fixed on screen; 0 leaves them
        // where they are in the world.
        transform.position += Vector3.right * (deltaX * paralaxSpeed);
        lastCameraX = cameraTransform.position.x;

        // With viewZone 10, a left tile centred at x -20 triggers ScrollLeft once the camera is
        // left of x -10.
        if (cameraTransform.position.x < (layers[leftIndex].transform.position.x + viewZone))
        {
            ScrollLeft();
        }

        if (cameraTransform.position.x > (layers[rightIndex].transform.position.x - viewZone))
        {
            ScrollRight();
        }
    }

    private void ScrollLeft ()
    {
        // Jumps the right tile to one backgroundSize left of the left tile; with the left tile at
        // -20 and a size of 20, it lands at -40.
        layers[rightIndex].position = Vector3.right * (layers[leftIndex].position.x - backgroundSize);
        // The world assignment zeroes y, so the local y is reset to 0 to keep the tile level with
        // the parent.
        layers[rightIndex].localPosition = new Vector3(layers[rightIndex].localPosition.x, 0, layers[rightIndex].localPosition.z);

        leftIndex = rightIndex;
        rightIndex--;

        if (rightIndex < 0)
        {
            rightIndex = layers.Length - 1;
        }
    }

    private void ScrollRight ()
    {
        layers[leftIndex].position = Vector3.right * (layers[rightIndex].position.x + backgroundSize);
        layers[leftIndex].localPosition = new Vector3(layers[leftIndex].localPosition.x, 0, layers[leftIndex].localPosition.z);

        rightIndex = leftIndex;
        leftIndex++;

        if (leftIndex == layers.Length)
        {
            leftIndex = 0;
        }
    }
}
