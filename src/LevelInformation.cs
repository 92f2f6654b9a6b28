/*
 * Holds the level tables and resource-loading flag that GameMenu reads.
 */
using UnityEngine;

public class LevelInformation : MonoBehaviour {

    public bool loadFromResources;
    public LevelInfo[] adventureLevelTable;
    public LevelInfo[] battleLevelTable;
}
