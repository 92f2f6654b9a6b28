/*
 * Holds the serializable battle options and turns them into a round manager. InstantiateManager
 * picks the manager class that matches gameType, passes these settings to its Initialize, and
 * returns null for any mode that has no case.
 */
using UnityEngine;

[System.Serializable]
public class BattleSettings
{
    public BattleMode gameType;
    public LevelInfo levelInfo;

    public int count;
    public int health;
    public int cpu_opponents;

    public float timer;

    public BattleManager InstantiateManager()
    {
        BattleManager manager;
        switch (gameType)
        {
            case BattleMode.LastManStanding:
                manager = new LastManStandingManager();
                break;
            case BattleMode.MostWanted:
                manager = new MostWantedManager();
                break;
            case BattleMode.DeathMatch:
                manager = new DeathMatchManager();
                break;
            default:
                return null;
        }

        manager.Initialize(this);
        return manager;
    }
}
