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

    /// <summary>
    /// Keeps what a run ended with for the next run.
    /// </summary>
    public void Record(int retained_gold, int chickens)
    {
        this.retainedGold = retained_gold;
        this.chickens = chickens;
    }
}
