using System.Collections.Generic;

/// <summary>
/// The enemy presets of one preset file, e.g. the grunts of level 1. Saved and read through
/// JSONSerializableBase&lt;ListEnemyPreset&gt;.
/// </summary>
[System.Serializable]
public class ListEnemyPreset
{
	public List<EnemyPreset> EnemyPreset = new List<EnemyPreset>();
}
