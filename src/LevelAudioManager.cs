/*
 * Starts the tileset's ambience on Start, then plays an ambience effect at random intervals,
 * rerolling the wait between the min and max fields after each effect.
 */
using UnityEngine;

/// <summary>
/// Level Audio Manager.
/// </summary>
public class LevelAudioManager : MonoBehaviour
{
	public float minRandomSoundsTime;
	public float maxRandomSoundsTime;

	private float randomSoundsTime;
	private float cuttentTimeToRandomSound;

	private void Start()
	{
		PlayAmbienceSound();
		randomSoundsTime = Random.Range(minRandomSoundsTime, maxRandomSoundsTime);
	
	}

	private void Update()
	{
		cuttentTimeToRandomSound += Time.deltaTime;

		if(cuttentTimeToRandomSound >= randomSoundsTime)
		{
			PlayAmbienceRandomSound();
			cuttentTimeToRandomSound = 0;
			// With a min of 5 and a max of 10, each effect comes 5 to 10 seconds after the
			// previous one.
			randomSoundsTime = Random.Range(minRandomSoundsTime, maxRandomSoundsTime);
		}

	}

	public void PlayLevelMusic()
	{
		// The intro track plays only in the intro room of level 0, and only once until
		// HasPlayedIntroMusic is cleared, which GameManager does when a game starts; otherwise the
		// tileset music plays.
		if(LevelManager.Instance.PlayerLevel == 0 && LevelManager.Instance.CurrentRoom.ItIsIntro && !GameManager.Instance.HasPlayedIntroMusic)
		{
			Utility.Audio.AudioManager.Instance.Play(Utility.Audio.AudioTrigger.MUSIC_INTRO);
			GameManager.Instance.HasPlayedIntroMusic = true;
		}
		else
		{
			Utility.Audio.AudioManager.Instance.Play(LevelManager.Instance.Tileset.MusicAudioTrigger);
		}
	}

	public void PlayAmbienceSound()
	{
		Utility.Audio.AudioManager.Instance.Play(LevelManager.Instance.Tileset.AmbienceAudioTrigger);
	}

	private void PlayAmbienceRandomSound()
	{
		Utility.Audio.AudioManager.Instance.Play(LevelManager.Instance.Tileset.AmbienceSFXAudioTrigger);
	}
}
