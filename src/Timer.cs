/*
 * Declares static Begin and End calls, End also taking a postfix string, alongside a private queue
 * of floats.
 */
using UnityEngine;

public static class Timer
{
    private static System.Collections.Generic.Queue<float> timers;

    public static void Begin()
    {
    }

    public static void End()
    {
    }

    public static void End(string postfix)
    {
    }
}
