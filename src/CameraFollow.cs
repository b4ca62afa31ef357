/*
 * Runs the camera in LateUpdate: it moves toward a target point on one or both axes, clamps the
 * view inside minPosition..maxPosition, and adds random shake. The unshaken result is kept in the
 * static cameraPosition, which other scripts read along with the static instance. The static Shake
 * starts a shake. startPosition fixes the coordinate of any axis that is not followed. When
 * isActive is false, targetPosition stops tracking targetTransform, and a shake jitters around
 * startPosition instead of the followed point.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    /// <summary>
    /// Shared with scripts such as CannonLevel0702Controller, and holds the clamped position
    /// without shake.
    /// </summary>
    public static Vector3 cameraPosition;

    /// <summary>
    /// When true, the camera approaches the target at a capped 10 units per second instead of
    /// snapping. Without it, the vertical-only mode eases in with Lerp.
    /// </summary>
    public bool moveTowards;
    public enum FollowAxis { Horizontal, Vertical, Both };
    public FollowAxis followAxis = FollowAxis.Both;
    public bool isActive = true;

    public Transform targetTransform;
    public Vector2 targetPosition;
    public Vector2 minPosition;
    public Vector2 maxPosition;

    public bool lerpHorizontal;
    public bool lerpVertical = true;

    private Vector3 startPosition;

    /// <summary>
    /// Falls by one per second of play, and shaking lasts while it is positive. Offsets are bounded
    /// by the current value, so Shake(0.5f) gives half a second of shrinking jitter.
    /// </summary>
    static float shakeAmount;

    /// <summary>
    /// A new offset is drawn only when the countdown runs out, so offsets change at most once per
    /// 0.01 s and are reused in between.
    /// </summary>
    float timeBetweenShakes = 0.01f;

    Vector2 shake = new Vector2(0, 0);

    public static CameraFollow instance;

    private float timeForNextShake;

    private void Awake()
    {
        // The last instance to run Awake becomes the shared one. Readers of CameraFollow.instance
        // assume it is set.
        instance = this;
    }

    private void Start()
    {
        cameraPosition = transform.position;
        // Supplies the fixed coordinate of the unfollowed axis and the shake centre while
        // inactive.
        startPosition = transform.position;
    }

    private void LateUpdate()
    {
        // While inactive, the last targetPosition is kept, so the camera settles there.
        if (isActive && targetTransform)
        {
            targetPosition = targetTransform.position;
        }

        if (followAxis == FollowAxis.Horizontal)
        {
            if (moveTowards)
            {
                // Each step is capped at 10 × deltaTime, for example about 0.17 units at 60 fps.
                cameraPosition = Vector3.MoveTowards(cameraPosition, new Vector3(targetPosition.x, startPosition.y, cameraPosition.z), 10f * Time.deltaTime);
            }
            else
            {
                cameraPosition = new Vector3(targetPosition.x, startPosition.y, cameraPosition.z);
            }
        }
        else if (followAxis == FollowAxis.Vertical)
        {
            if (moveTowards)
            {
                cameraPosition = Vector3.MoveTowards(cameraPosition, new Vector3(startPosition.x, targetPosition.y, cameraPosition.z), 10f * Time.deltaTime);
            }
            else
            {
                // Lerp with 10 × deltaTime closes about a sixth of the remaining gap per frame at
                // 60 fps.
                cameraPosition = Vector3.Lerp(cameraPosition, new Vector3(startPosition.x, targetPosition.y, cameraPosition.z), 10f * Time.deltaTime);
            }
        }
        else
        {
            if (moveTowards)
            {
                cameraPosition = Vector3.MoveTowards(cameraPosition, new Vector3(targetPosition.x, targetPosition.y, cameraPosition.z), 10f * Time.deltaTime);
            }
            else
            {
                cameraPosition = new Vector3(targetPosition.x, targetPosition.y, cameraPosition.z);
            }
        }

        // MAIN_CAMERA_WIDTH is 16/9 × 8, the half-width set in CameraOrtographicSize, and
        // MAIN_CAMERA_HEIGHT is the half-height. This keeps the view edge inside
        // minPosition..maxPosition. If the bounds are narrower than the view, the max clamp wins.
        if (followAxis == FollowAxis.Horizontal || followAxis == FollowAxis.Both)
        {
            if (cameraPosition.x < minPosition.x + Globals.MAIN_CAMERA_WIDTH)
            {
                cameraPosition = new Vector3(minPosition.x + Globals.MAIN_CAMERA_WIDTH, cameraPosition.y, cameraPosition.z);
            }

            if (cameraPosition.x > maxPosition.x - Globals.MAIN_CAMERA_WIDTH)
            {
                cameraPosition = new Vector3(maxPosition.x - Globals.MAIN_CAMERA_WIDTH, cameraPosition.y, cameraPosition.z);
            }
        }

        if (followAxis == FollowAxis.Vertical || followAxis == FollowAxis.Both)
        {
            if (cameraPosition.y < minPosition.y + Globals.MAIN_CAMERA_HEIGHT)
            {
                cameraPosition = new Vector3(cameraPosition.x, minPosition.y + Globals.MAIN_CAMERA_HEIGHT, cameraPosition.z);
            }

            if (cameraPosition.y > maxPosition.y - Globals.MAIN_CAMERA_HEIGHT)
            {
                cameraPosition = new Vector3(cameraPosition.x, maxPosition.y - Globals.MAIN_CAMERA_HEIGHT, cameraPosition.z);
            }
        }

        if (shakeAmount > 0)
        {
            if (timeForNextShake > 0)
            {
                timeForNextShake -= Time.deltaTime;
            }
            else
            {
                timeForNextShake = timeBetweenShakes;

                shake = new Vector2(Random.Range(-shakeAmount, shakeAmount), Random.Range(-shakeAmount, shakeAmount));
            }

            if (isActive)
            {
                // Shake goes only into transform.position. cameraPosition stays unshaken for the
                // next frame's follow and clamp.
                transform.position = cameraPosition + (Vector3)shake;
            }
            else
            {
                transform.position = startPosition + (Vector3)shake;
            }

            shakeAmount -= Time.deltaTime;
        }
        else
        {
            transform.position = cameraPosition;
        }
    }

    /// <summary>
    /// Replaces any shake in progress rather than adding to it. A value of zero or less stops
    /// shaking.
    /// </summary>
    public static void Shake(float _shakeAmount)
    {
        shakeAmount = _shakeAmount;
    }
}
