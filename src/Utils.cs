/*
 * Shared static helpers for text with shadow copies, random chances, sprite sorting, tolerance
 * comparisons and in-place list shuffling. Each method works on its own and keeps no state apart
 * from the shared random generator used by Shuffle.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Utils {

    /// <summary>
    /// One generator shared by every Shuffle call.
    /// </summary>
    private static System.Random rng = new System.Random();

    //set the text of a TextMesh and its shadows
    public static void SetTextValue(TextMesh textMesh, TextMesh[] textMeshShadows, string text) {
        // When the main TextMesh is missing, the shadows are not updated either.
        if (textMesh) {
            textMesh.text = text;

            foreach (var textMeshShadow in textMeshShadows) {
                if (textMeshShadow) {
                    textMeshShadow.text = text;
                }
            }
        }
    }

    public static bool GetChance(float percent) {
        //set to 100%
        percent /= 100;

        if (Random.value <= percent) {
            return true;
        } else {
            return false;
        }
    }


    /*** SetSpriteRendererSortingOrder ***/
    // Set the sorting order of a sprite
    public static void SetSpriteRendererSortingOrder(GameObject spriteRendererHolder, int sortingOrder) {
        SpriteRenderer holderSpriteRenderer = spriteRendererHolder.GetComponent<SpriteRenderer>();
        if (holderSpriteRenderer)
            holderSpriteRenderer.sortingOrder = sortingOrder;
    }

    public static bool Vector2IsAlmostEqual(Vector2 vector1, Vector2 vector2, float tolerance) {
        bool isAlmostEqual = true;

        // A difference exactly equal to the tolerance still counts as equal here.
        if (Mathf.Abs( vector1.x - vector2.x ) > tolerance)
            isAlmostEqual = false;
        if (Mathf.Abs( vector1.y - vector2.y ) > tolerance)
            isAlmostEqual = false;

        return isAlmostEqual;
    }

    public static bool Vector3IsAlmostEqual(Vector3 vector1, Vector3 vector2, float tolerance) {
        bool isAlmostEqual = true;

        if (Mathf.Abs( vector1.x - vector2.x ) > tolerance)
            isAlmostEqual = false;
        if (Mathf.Abs( vector1.y - vector2.y ) > tolerance)
            isAlmostEqual = false;
        if (Mathf.Abs( vector1.z - vector2.z ) > tolerance)
            isAlmostEqual = false;

        return isAlmostEqual;
    }

    public static bool FloatIsAlmostEqual(float a, float b, float tolerance) {
        // Strict comparison, so a difference exactly equal to the tolerance counts as not equal,
        // unlike the vector versions.
        return Mathf.Abs( a - b ) < tolerance;
    }

    //Fisher-Yates shuffle writen as extenssion
    public static void Shuffle<T>(this IList<T> list) {
        int n = list.Count;
        // Lists with zero or one element are left unchanged.
        while (n > 1) {
            n--;
            // k is picked from 0 to n inclusive, so an element may swap with itself and every
            // ordering stays equally likely.
            int k = rng.Next( n + 1 );
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
}
