/*
 * Base asset for anything a spawner can place, holding its type, enemy flag, weight and editor
 * icon.
 */
using UnityEngine;

public abstract class SpawnablePrefabBase : ScriptableObject
{
    public SpawnableType type;
    public bool isEnemy;
    public float editorIconScale = 1;
    public int EnemyWeight = 1;
    public Sprite editorIcon;

    #region Methods
    public abstract TileBehaviour Instantiate();
    #endregion

}
