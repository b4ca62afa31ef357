/*
 * Scrolls a list of ScrollerLayer objects together, each at scrollSpeed times its own
 * speedMultiplier, so layers with different multipliers move at different rates. Each layer wraps
 * by its own jumpToPosition when it passes its own limitPosition. Unlike Scroller there is no
 * destroy option, and a layer moves only while both this component and that layer are active.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScrollerLayered : MonoBehaviour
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
    /// <summary>
    /// Entries are used without a null check, so every entry must be assigned.
    /// </summary>
    public List<ScrollerLayer> scrollerLayers = new List<ScrollerLayer>();

    public ScrollDirection scrollDirection;
    public float scrollSpeed;

    private void Update()
    {
        if (isActive)
        {
            if (scrollDirection == ScrollDirection.Up)
            {
                foreach (ScrollerLayer scrollerLayer in scrollerLayers)
                {
                    if (scrollerLayer.isActive)
                    {
                        // A layer's speed is the product of the two values; for example,
                        // scrollSpeed 4 with multiplier 0.5 gives 2 units per second.
                        scrollerLayer.transform.Translate(Vector3.up * scrollSpeed * scrollerLayer.speedMultiplier * Time.deltaTime);

                        // The check uses localPosition in the parent's space, while Translate
                        // moves along the layer's own axes.
                        if (scrollerLayer.transform.localPosition.y > scrollerLayer.limitPosition)
                        {
                            // Subtracting the distance keeps any overshoot, so a layer at y = 10.2
                            // with limit 10 and jump 20 lands at -9.8, not exactly -10.
                            scrollerLayer.transform.localPosition = new Vector3(scrollerLayer.transform.localPosition.x, scrollerLayer.transform.localPosition.y - scrollerLayer.jumpToPosition, scrollerLayer.transform.localPosition.z);
                        }
                    }
                }
            }
            else if (scrollDirection == ScrollDirection.Down)
            {
                foreach (ScrollerLayer scrollerLayer in scrollerLayers)
                {
                    if (scrollerLayer.isActive)
                    {
                        scrollerLayer.transform.Translate(Vector3.down * scrollSpeed * scrollerLayer.speedMultiplier * Time.deltaTime);

                        if (scrollerLayer.transform.localPosition.y < scrollerLayer.limitPosition)
                        {
                            // Scrolling down wraps each layer upward by its own jump distance.
                            scrollerLayer.transform.localPosition = new Vector3(scrollerLayer.transform.localPosition.x, scrollerLayer.transform.localPosition.y + scrollerLayer.jumpToPosition, scrollerLayer.transform.localPosition.z);
                        }
                    }
                }
            }
            else if (scrollDirection == ScrollDirection.Left)
            {
                foreach (ScrollerLayer scrollerLayer in scrollerLayers)
                {
                    if (scrollerLayer.isActive)
                    {
                        scrollerLayer.transform.Translate(Vector3.left * scrollSpeed * scrollerLayer.speedMultiplier * Time.deltaTime);

                        if (scrollerLayer.transform.localPosition.x < scrollerLayer.limitPosition)
                        {
                            // Scrolling left wraps each layer to the right; for example, x = -20.3
                            // with a jump of 40 becomes 19.7.
                            scrollerLayer.transform.localPosition = new Vector3(scrollerLayer.transform.localPosition.x + scrollerLayer.jumpToPosition, scrollerLayer.transform.localPosition.y, scrollerLayer.transform.localPosition.z);
                        }
                    }
                }
            }
            else if (scrollDirection == ScrollDirection.Right)
            {
                foreach (ScrollerLayer scrollerLayer in scrollerLayers)
                {
                    if (scrollerLayer.isActive)
                    {
                        scrollerLayer.transform.Translate(Vector3.right * scrollSpeed * scrollerLayer.speedMultiplier * Time.deltaTime);

                        if (scrollerLayer.transform.localPosition.x > scrollerLayer.limitPosition)
                        {
                            // Scrolling right wraps each layer back to the left by its own jump
                            // distance.
                            scrollerLayer.transform.localPosition = new Vector3(scrollerLayer.transform.localPosition.x - scrollerLayer.jumpToPosition, scrollerLayer.transform.localPosition.y, scrollerLayer.transform.localPosition.z);
                        }
                    }
                }
            }
        }
    }
}
