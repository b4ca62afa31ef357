/*
 * Vertical counterpart of ParallaxHorizontal: three tiles are stacked along y, and the parent
 * follows the camera's y movement. When the camera comes within viewZone of the bottom or top
 * tile, the tile at the far end is moved past it. downIndex and upIndex name the current bottom
 * and top entries and wrap around the array.
 */
using UnityEngine;

public class ParallaxVertical : MonoBehaviour
{
    public float backgroundSize;
    public float paralaxSpeed;

    private Transform cameraTransform;
    public Transform[] layers;
    private float viewZone = 10;
    private float lastCameraY;
    private int downIndex;
    /// <summary>
    /// Matches Start, which places entry 0 below and entry 2 above; the array needs at least three
    /// entries.
    /// </summary>
    private int upIndex = 2;

    private void Start ()
    {
        cameraTransform = Camera.main.transform;
        lastCameraY = cameraTransform.position.y;

        layers[0].localPosition = new Vector3(0, -backgroundSize, 0);
        layers[1].localPosition = new Vector3(0, 0, 0);
        layers[2].localPosition = new Vector3(0, backgroundSize, 0);
    }

    private void LateUpdate ()
    {
        float deltaY = cameraTransform.position.y - lastCameraY;
        // Follows the camera's y, scaled by paralaxSpeed, as the horizontal version does. A camera
        // rise of 1 at speed 0.5 moves the tiles up by 0.5.
        transform.position += Vector3.up * (deltaY * paralaxSpeed);
        lastCameraY = cameraTransform.position.y;

        // With viewZone 10 and the bottom tile centred at y -20, ScrollDown runs once the camera
        // is below y -10.
        if (cameraTransform.position.y < (layers[downIndex].transform.position.y + viewZone))
        {
            ScrollDown();
        }

        if (cameraTransform.position.y > (layers[upIndex].transform.position.y - viewZone))
        {
            ScrollUp();
        }
    }

    private void ScrollDown ()
    {
        // Moves the top tile to one backgroundSize under the bottom one: from 20 to -40 when the
        // bottom tile is at -20 and the size is 20.
        layers[upIndex].position = Vector3.up * (layers[downIndex].position.y - backgroundSize);
        // The world assignment zeroes x, so the local x is reset to 0 to keep the tile aligned
        // with the parent horizontally.
        layers[upIndex].localPosition = new Vector3(0, layers[upIndex].localPosition.y, layers[upIndex].localPosition.z);

        downIndex = upIndex;
        upIndex--;

        if (upIndex < 0)
        {
            upIndex = layers.Length - 1;
        }
    }

    private void ScrollUp ()
    {
        // Mirror of ScrollDown: the bottom tile goes one backgroundSize above the top tile, and
        // the indices rotate the other way.
        layers[downIndex].position = Vector3.up * (layers[upIndex].position.y + backgroundSize);
        layers[downIndex].localPosition = new Vector3(0, layers[downIndex].localPosition.y, layers[downIndex].localPosition.z);

        upIndex = downIndex;
        downIndex++;

        if (downIndex == layers.Length)
        {
            downIndex = 0;
        }
    }
}
