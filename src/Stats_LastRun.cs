using System;
using UnityEngine;

/// <summary>
/// What the next run starts with from the last one.
/// </summary>
[Serializable]
public class Stats_LastRun
{
    [SerializeField]
    private int retainedGold;
    [SerializeField]
    private int chickens;

    public int RetainedGold { get { return retainedGold; } }

    public int Chickens { get { return chickens; } }
}
