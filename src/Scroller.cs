/*
 * Moves the object at a constant speed in one direction. Once its local position passes
 * limitPosition on that axis, the object is either destroyed or jumped back by jumpToPosition,
 * which lets it loop. None, or isActive set to false, leaves the object still.
 */
using UnityEngine;

public class Scroller : MonoBehaviour
{
    public enum ScrollDirection
    {
        None,
        Up,
        Down,
        Left,
        Right
    }

    public bool isActive = true;
    public bool destroyWhenReachLimit;
    public ScrollDirection scrollDirection;
    public float scrollSpeed;
    public float limitPosition;
    /// <summary>
    /// A distance, not a target: it is added or subtracted. For example, moving Left with limit -10
    /// and jump 20, x = -10.1 wraps to 9.9.
    /// </summary>
    public float jumpToPosition;

    private void Update()
    {
        if (isActive)
        {
            if (scrollDirection == ScrollDirection.Up)
            {
                // Translate moves along the object's own axes, while the limit is checked in
                // localPosition, which is in the parent's space.
                transform.Translate(Vector3.up * scrollSpeed * Time.deltaTime);

                if (transform.localPosition.y > limitPosition)
                {
                    if (destroyWhenReachLimit)
                    {
                        Destroy(gameObject);
                    }
                    else
                    {
                        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - jumpToPosition, transform.localPosition.z);
                    }
                }
            }
            else if (scrollDirection == ScrollDirection.Down)
            {
                transform.Translate(Vector3.down * scrollSpeed * Time.deltaTime);

                if (transform.localPosition.y < limitPosition)
                {
                    if (destroyWhenReachLimit)
                    {
                        Destroy(gameObject);
                    }
                    else
                    {
                        // Scrolling down wraps upward by jumpToPosition.
                        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + jumpToPosition, transform.localPosition.z);
                    }
                }
            }
            else if (scrollDirection == ScrollDirection.Left)
            {
                transform.Translate(Vector3.left * scrollSpeed * Time.deltaTime);

                if (transform.localPosition.x < limitPosition)
                {
                    if (destroyWhenReachLimit)
                    {
                        Destroy(gameObject);
                    }
                    else
                    {
                        // Leftward scrolling wraps to the right; for example, x = -10.1 with a
                        // jump of 20 becomes 9.9.
                        transform.localPosition = new Vector3(transform.localPosition.x + jumpToPosition, transform.localPosition.y, transform.localPosition.z);
                    }
                }
            }
            else if (scrollDirection == ScrollDirection.Right)
            {
                transform.Translate(Vector3.right * scrollSpeed * Time.deltaTime);

                if (transform.localPosition.x > limitPosition)
                {
                    if (destroyWhenReachLimit)
                    {
                        Destroy(gameObject);
                    }
                    else
                    {
                        // Rightward scrolling wraps back to the left by jumpToPosition.
                        transform.localPosition = new Vector3(transform.localPosition.x - jumpToPosition, transform.localPosition.y, transform.localPosition.z);
                    }
                }
            }
        }
    }
}
