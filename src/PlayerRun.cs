using System;
using System.Collections.Generic;
using UnityEngine;
using GALNOTIA.Session;

/// <summary>
/// One run of a profile: its loadout and how long it has lasted, in game time, so a pause
/// (time scale 0) does not count.
/// </summary>
public class PlayerRun : IRun
{
    private float startTime;
    private float endTime = -1f;

    public PlayerRun()
    {
        Id = Guid.NewGuid();
        Loadout = new List<ItemType>();
        startTime = Time.time;
    }

    public Guid Id { get; private set; }

    /// <summary>
    /// The items chosen on the loadout screen, equipped whenever the player's data is reset.
    /// </summary>
    public List<ItemType> Loadout { get; private set; }

    /// <summary>
    /// Seconds since the run began, up to its end once it has ended.
    /// </summary>
    public float Duration
    {
        get { return (endTime < 0f ? Time.time : endTime) - startTime; }
    }

    public void SetLoadout(List<ItemType> loadout)
    {
        Loadout = new List<ItemType>(loadout);
    }

    /// <summary>
    /// The duration is read off the game clock, so there is nothing to advance per frame.
    /// </summary>
    public void Update()
    {
    }

    public void End()
    {
        if (endTime < 0f)
        {
            endTime = Time.time;
        }
    }
}
