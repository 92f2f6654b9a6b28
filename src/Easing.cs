/*
 * Maps a progress value to an eased value. The three sine curves clamp input to the range 0 to 1;
 * the power curves and their inverses take any input unclamped.
 */
using UnityEngine;

public static class Easing
{
    static float HALF_PI = Mathf.PI / 2;

    public static float EaseIn(float value)
    {
        value = Mathf.Max(0, Mathf.Min(value, 1));
        // sin(3π/2 + π/2·v) + 1 rises from 0 to 1 with a slow start; v = 0.5 gives about 0.29.
        return Mathf.Sin(Mathf.PI + HALF_PI + HALF_PI * value) + 1;
    }
    public static float EaseOut(float value)
    {
        value = Mathf.Max(0, Mathf.Min(value, 1));
        return Mathf.Sin(HALF_PI * value);
    }
    public static float EaseInOut(float value)
    {
        value = Mathf.Max(0, Mathf.Min(value, 1));
        // Half a sine wave from 0 to 1, slow at both ends; v = 0.5 gives exactly 0.5.
        return (Mathf.Sin(Mathf.PI + HALF_PI + Mathf.PI * value) + 1) / 2;
    }

    // --- Non-symmetric easing ---
    public static float Quadratic(float value)
    {
        return Mathf.Pow(value, 2);
    }
    public static float QuadraticInverse(float value)
    {
        return Mathf.Sqrt(value);
    }
    public static float Cubic(float value)
    {
        return Mathf.Pow(value, 3);
    }
    public static float CubicInverse(float value)
    {
        // Negative input gives NaN, because Pow with a fractional exponent does.
        return Mathf.Pow(value, 1f / 3f);
    }
}
