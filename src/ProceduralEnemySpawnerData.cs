/*
 * Asset holding four lists of enemy preset paths, one list for each of levels 1 to 4.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProceduralEnemySpawnerData : ScriptableObject
{
    public List<string> level1EnemyPresetsPath;
    public List<string> level2EnemyPresetsPath;
    public List<string> level3EnemyPresetsPath;
    public List<string> level4EnemyPresetsPath;
}
