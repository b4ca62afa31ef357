 /*
  * Snaps values to multiples of a step, rounding toward zero: 0.2 with step 0.0625 gives 0.1875.
  */
 using UnityEngine;

public static class PixelArtUtils
{
    public static float NearestPoint(float value)
    {
        return NearestPoint(value, pixelSize);
    }

    public static float NearestPoint(float value, float step)
    {
        int steps = (int)(value / step);
        return steps * step;
    }

    public static float pixelSize = 0.0625f;
}
