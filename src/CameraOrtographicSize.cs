/*
 * At Awake, sets the main camera's orthographic size from the screen aspect and publishes the
 * aspect, half-width and half-height in Globals. The aspect comes from an object named "Render
 * Camera" when one exists, otherwise from this object's own Camera.
 */
using UnityEngine;

public class CameraOrtographicSize : MonoBehaviour
{
    private void Awake()
    {
        Camera mainCamera = GetComponent<Camera>();

        Camera renderCamera = null;
        GameObject renderCameraGameobject = GameObject.Find("Render Camera");
        if (renderCameraGameobject)
        {
            renderCamera = renderCameraGameobject.GetComponent<Camera>();
        }

        if (mainCamera)
        {
            if (renderCamera)
            {
                Globals.mainCameraAspect = renderCamera.aspect;

                // Up to an aspect of 5:3 (1.666…), the half-width is held at MAIN_CAMERA_WIDTH and
                // the height grows to fit. For example, 4:3 gives height = width / 1.333. Wider
                // aspects keep the authored orthographicSize and widen the view instead.
                if (renderCamera.aspect <= 1.66666666666f)
                {
                    Globals.mainCameraWidth = Globals.MAIN_CAMERA_WIDTH;
                    Globals.mainCameraHeight = Globals.mainCameraWidth / renderCamera.aspect;

                    mainCamera.orthographicSize = Globals.mainCameraHeight;
                }
                else
                {
                    Globals.mainCameraWidth = renderCamera.aspect * mainCamera.orthographicSize;
                    Globals.mainCameraHeight = mainCamera.orthographicSize;
                }
            }
            else
            {
                // With no render camera, the same rule is applied using this Camera's own aspect.
                Globals.mainCameraAspect = mainCamera.aspect;

                if (mainCamera.aspect <= 1.66666666666f)
                {
                    Globals.mainCameraWidth = Globals.MAIN_CAMERA_WIDTH;
                    Globals.mainCameraHeight = Globals.mainCameraWidth / mainCamera.aspect;

                    mainCamera.orthographicSize = Globals.mainCameraHeight;
                }
                else
                {
                    
                    Globals.mainCameraWidth = mainCamera.aspect * mainCamera.orthographicSize;
                    Globals.mainCameraHeight = mainCamera.orthographicSize;
                }
            }
        }
    }
}
