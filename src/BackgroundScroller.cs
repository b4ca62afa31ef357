/*
 * Scrolls two background sprites left in leapfrog fashion: one leads and moves, the other is kept
 * one sprite width to its right, and they swap roles when the leader scrolls off.
 */
using UnityEngine;

public class BackgroundScroller : MonoBehaviour
{
    public Transform[] transforms;
    public float horizontalScrollSpeed = 5;
    public float spriteWitdh = 25.5f;
    private int gameObjectIndex;

    void Update()
    {
        if (transforms.Length == 0) return;

        transforms[gameObjectIndex].Translate(Vector2.left * horizontalScrollSpeed * Time.deltaTime);
        transforms[gameObjectIndex != 0 ? 0 : 1].position = new Vector2(transforms[gameObjectIndex].position.x + spriteWitdh, transforms[gameObjectIndex].position.y);
        // With width 25.5, a leader at x -25.6 is mirrored to 25.6 and the follower, then near
        // -0.1, becomes the leader; only indexes 0 and 1 are used, so two entries are needed.
        if (transforms[gameObjectIndex].position.x <= -spriteWitdh)
        {
            transforms[gameObjectIndex].position = new Vector2(transforms[gameObjectIndex].position.x * -1, transforms[gameObjectIndex].position.y);
            gameObjectIndex = gameObjectIndex != 0 ? 0 : 1;
        }
    }
}
