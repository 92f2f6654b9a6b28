/*
 * Chooses and loads the boss portrait for a boss room intro. The returned value says whether a
 * portrait was found, and false means the intro is skipped. It also plays the duel sound effect on
 * request.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossIntro : MonoBehaviour
{
	public SpriteLoader spriteLoader;

	public string portraitPath;

	/// <summary>
	/// Maps each boss enemy type to the portrait file name that is appended to portraitPath.
	/// </summary>
	[SerializeField]
	private BossPortrait[] portraitFilenames = null;

	public bool SetPortrait(Room room)
	{
		var roomEnemies = new HashSet<SpawnableType>();

		// Any object tagged FinalBoss in the scene takes precedence over the room's spawners.
		if(GameObject.FindGameObjectWithTag("FinalBoss")) {
			this.spriteLoader.Load(portraitPath + "BossPortraitGunslinger");
			return true;
		}

		foreach (var spawner in room.SpawnerTable)
		{
			if (spawner.ItIsEnemySpawner)
			{
				if (spawner is SpawnSingle)
				{
					roomEnemies.Add((spawner as SpawnSingle).Type);
				}
			}
		}

		// The first enemy type with a listed portrait wins. HashSet iteration order is not
		// defined, so a room with several boss types may load either portrait.
		foreach (var roomEnemy in roomEnemies)
		{
			foreach (var file in portraitFilenames)
			{
				if (file.bossType == roomEnemy)
				{
					spriteLoader.Load(portraitPath + file.filename);
					return true;
				}
			}
		}

		Debug.LogWarning("No boss portrait found for enemies in boss room! Intro will be skipped");
		return false;
	}

	public void PlayDuelSFX()
	{
		Utility.Audio.AudioManager.Instance.Play(Utility.Audio.AudioTrigger.BOSS_INTRO_DUEL);
	}

	[System.Serializable]
	private struct BossPortrait
	{
		public SpawnableType bossType;

		public string filename;
	}
}
