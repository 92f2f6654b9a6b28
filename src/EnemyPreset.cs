/// <summary>
/// One enemy kind a room may get: enemy_name is a SpawnableType name, spawn_chance its weight
/// against the other presets of the list, and max_occurence the most of it in one room.
/// enemy_spawned counts the ones placed in the room being populated and is not saved.
/// </summary>
[System.Serializable]
public class EnemyPreset
{
	public string enemy_name;

	public int spawn_chance;

	public int max_occurence;

	[System.NonSerialized]
	public int enemy_spawned;

	/// <summary>
	/// Used by JSONReader.
	/// </summary>
	private EnemyPreset()
	{
	}

	public EnemyPreset(string enemy_name, int spawn_chance, int max_occurence)
	{
		this.enemy_name = enemy_name;
		this.spawn_chance = spawn_chance;
		this.max_occurence = max_occurence;
		this.enemy_spawned = 0;
	}

	/// <summary>
	/// A copy with its own count, which starts at zero.
	/// </summary>
	public EnemyPreset Clone()
	{
		return new EnemyPreset(this.enemy_name, this.spawn_chance, this.max_occurence);
	}
}
