using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Pauses the game by stopping its time (Time.timeScale 0) and tells the registered pausables.
/// The player's pause and resume (by_player true) reach every IPausable; the game's own pauses
/// (by_player false, a battle's crate drop for instance) only stop and restart time, and the
/// game's own resume waits while a platform pausable blocks it (the pause dialog is open).
/// IsPlatformPaused and OnPlatformPause belong to a console platform's overlay, which is not rebuilt.
/// </summary>
public static class PauseManager
{
    private static readonly List<IPausable> pausableTable = new List<IPausable>();
    private static readonly List<IPlatformPausable> platformPausableTable = new List<IPlatformPausable>();
    private static UnityEvent onPlatformPause;

    /// <summary>
    /// The game is paused while its time stands still.
    /// </summary>
    public static bool IsPaused
    {
        get { return Time.timeScale == 0f; }
    }

    public static bool IsPlatformPaused { get; private set; }

    public static UnityEvent OnPlatformPause
    {
        get
        {
            if (onPlatformPause == null)
            {
                onPlatformPause = new UnityEvent();
            }
            return onPlatformPause;
        }
    }

    public static void Pause(bool by_player)
    {
        if (IsPaused)
        {
            return;
        }

        Time.timeScale = 0f;
        if (by_player)
        {
            foreach (IPausable pausable in GetLive(pausableTable))
            {
                pausable.OnPause();
            }
        }
    }

    public static void Unpause(bool by_player)
    {
        if (!IsPaused || (!by_player && ItBlocksUnpause()))
        {
            return;
        }

        Time.timeScale = 1f;
        if (by_player)
        {
            foreach (IPausable pausable in GetLive(pausableTable))
            {
                pausable.OnUnpause();
            }
        }
    }

    public static void TogglePause()
    {
        if (IsPaused)
        {
            Unpause(true);
        }
        else
        {
            Pause(true);
        }
    }

    /// <summary>
    /// A pausable registered twice is told once.
    /// </summary>
    public static void RegisterPausable(IPausable pausable)
    {
        if (!pausableTable.Contains(pausable))
        {
            pausableTable.Add(pausable);
        }
    }

    public static void UnregisterPausable(IPausable pausable)
    {
        pausableTable.Remove(pausable);
    }

    public static void RegisterPlatformPausable(IPlatformPausable platform_pausable)
    {
        if (!platformPausableTable.Contains(platform_pausable))
        {
            platformPausableTable.Add(platform_pausable);
        }
    }

    public static void UnregisterPlatformPausable(IPlatformPausable platform_pausable)
    {
        platformPausableTable.Remove(platform_pausable);
    }

    private static bool ItBlocksUnpause()
    {
        foreach (IPlatformPausable platform_pausable in GetLive(platformPausableTable))
        {
            if (platform_pausable.ItBlocksUnpause)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A copy without destroyed objects, so a pausable may unregister while it is told.
    /// </summary>
    private static List<T> GetLive<T>(List<T> table)
    {
        table.RemoveAll(entry => entry is Object && (entry as Object) == null);
        return new List<T>(table);
    }
}
