/*
 * Keeps one full-screen UI object alive across scene loads and uses its overlay image to cover
 * scene and level changes. Callers reach it through Instance, which loads the prefab on first use.
 * LoadMenuScene and LoadGameScene run LoadSceneRoutine, which fades the overlay in, runs the level
 * job, loads the scene, frees memory and fades out. While that runs, IsChangingScene makes both
 * methods ignore further requests. LoadNextLevel and ResurrectPlayer wrap their own steps in the
 * same Fade coroutine, and Update refreshes the heap, resolution and frame-rate labels every
 * frame.
 */
using UnityEngine;
using UnityEngine.Profiling;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using Utility;
using Utility.Levels;
using Utility.Audio;
using Utility.Localization;
using GALNOTIA.Session;

public class PersistentUI : MonoBehaviour
{
	/// <summary>
	/// Set by Awake of the first copy; later copies destroy themselves, so this holds the one
	/// living object.
	/// </summary>
	private static PersistentUI instance;

	public Image overlay;
	public GameObject loadingOverlay;
	public PlatformDialog platformDialog;
	public InControlButton buttonSelect;
	public InControlButton buttonBack;
	public PlatformPlayerUI signedInUserUI;
	public AchievementPopup achievementPopup;

	/// <summary>
	/// Filled by LevelManager.NextLevel inside LoadNextLevelRoutine and exposed through
	/// LoadingLevel.
	/// </summary>
	private LoadLevelJob loadingLevel;

	public SimpleAnimatorController overlayForegroundAnimator;

	public Text heapSize;
	public Text heapUsed;

	public Text resolution;
	public Text fps;

	/// <summary>
	/// Unscaled seconds and frames counted since the FPS label last changed.
	/// </summary>
	private float time;
	private int frames;

	public static PersistentUI Instance
	{
		get
		{
			if (instance == null)
			{
				// Instantiate runs Awake on the new copy, which already sets instance; this
				// assignment stores the same object again.
				instance = Instantiate<PersistentUI>(Resources.Load<PersistentUI>("UI/Persistent"));
			}
			return instance;
		}
	}

	/// <summary>
	/// True only while LoadSceneRoutine runs; LoadNextLevel neither checks nor sets it.
	/// </summary>
	public bool IsChangingScene
	{
		get;
		private set;
	}

  public LoadLevelJob LoadingLevel 
	{ 
		get 
		{			
			return loadingLevel;
		} 
	}

	// =============================================================================================

	void Awake()
	{
		if (instance != null)
		{
			Debug.LogWarning("Duplicate PersistentUI in scene! removing latest.");
			Destroy(gameObject);
			return;
		}

		IsChangingScene = false;

		instance = this;
		instance.name = "PersistentUI";

		// Keeps the object, and with it the overlay, alive through the scene loads it starts
		// itself.
		DontDestroyOnLoad(this);

		time = 0;
		frames = 0;

	}

	void Update()
	{
		heapSize.text = "HEAP: " + UnityEngine.Profiling.Profiler.GetMonoHeapSizeLong();
		heapUsed.text = "USED: " + UnityEngine.Profiling.Profiler.GetMonoUsedSizeLong();
		resolution.text = "RESOLUTION: " + Screen.currentResolution.width + " x " + Screen.currentResolution.height;
    
    time += Time.unscaledDeltaTime;
    frames++;
    // Example: 1.02 s collected shows the frame count and leaves 0.02 s, so leftover time carries
    // into the next second.
    if(1f < time)
    {
      time -= 1f;
      fps.text = "FPS: " + frames;
      frames = 0;
    }
	}

	// =============================================================================================

	public void ShowAchievementPopup(AchievementBase achievement)
	{
		if (achievementPopup == null) { return; }
		achievementPopup.Show(achievement);
	}

	// =============================================================================================

	public void ShowLoadingOVerlay(string msg = "Loading")
	{
	}

	public void HideLoadingOverlay()
	{
	}

	// =============================================================================================

	public void LoadMenuScene(string scene_to_load, LoadLevelJob level_to_load = null, UnityAction fade_in_callback = null)
	{
		if (IsChangingScene) { return; }

		StartCoroutine(LoadSceneRoutine(level_to_load, scene_to_load, Color.black, 0.5f, fade_in_callback));
	}

	public void LoadGameScene(string scene_to_load, LoadLevelJob level_to_load, bool game_over)
	{
		if (IsChangingScene) { return; }
		StartCoroutine(LoadSceneRoutine(level_to_load, scene_to_load, new Color(0.581f, 0, 0), 1f));
	}

	public bool LoadNextLevel()
	{
		// HasNextLevel is read again for the return value, so the caller learns whether a load was
		// started.
		if (LevelManager.Instance.HasNextLevel)
		{
			StartCoroutine(LoadNextLevelRoutine());
		}

		return LevelManager.Instance.HasNextLevel;
	}
	public void DisableOverlay()
	{
		overlay.gameObject.SetActive(false);
	}
	// =============================================================================================

	IEnumerator LoadNextLevelRoutine()
	{
		yield return Fade(Color.black, 0, 1, 1f);

		// NextLevel fills the loadingLevel field; a false result throws NotSupportedException
		// inside the coroutine.
		if (LevelManager.Instance.NextLevel(out loadingLevel))
		{
			AsyncOperation load_scene_operation =  UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("IntermissionScreen");
			
			// Started here but not stepped with Update; the job stays reachable through
			// LoadingLevel.
			loadingLevel.Execute();
			
			while(!load_scene_operation.isDone)
			{
				yield return null;
			}
			
      		yield return null;

			yield return Fade(Color.black, 1, 0, 1f);
		}
		else
    {
			throw new System.NotSupportedException();
    }
	}

	// =============================================================================================

	IEnumerator LoadSceneRoutine(LoadLevelJob level_to_load, string scene_to_load, Color fade_color, float fade_duration, UnityAction fade_in_callback = null)
  {

		// Set before the first yield so a request made during any later frame of this routine is
		// ignored.
		IsChangingScene = true;

		yield return Fade(fade_color, 0, 1, fade_duration);

		if (fade_in_callback != null)
		{
			// Runs while the screen is fully covered.
			fade_in_callback();
		}

		if (level_to_load != null)
		{
			level_to_load.Execute();

			// The job is stepped once per frame until it reports completion, then handed to
			// LevelManager before the scene load begins.
			while(!level_to_load.IsCompleted)
			{
				level_to_load.Update();
				yield return null;
			}

			LevelManager.Instance.LoadLevel(level_to_load);
		}


		AsyncOperation load_scene_operation =  UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(scene_to_load);

		while(!load_scene_operation.isDone)
		{
			yield return null;
		}

		load_scene_operation.allowSceneActivation = true;


		// Memory is freed while the overlay still covers the new scene, before the fade out
		// starts.
		System.GC.Collect();
		Resources.UnloadUnusedAssets();

		yield return null;

		yield return Fade(fade_color, 1, 0, fade_duration);

		// Fade leaves the overlay active at alpha 0, so it is switched off here.
		overlay.gameObject.SetActive(false);

		IsChangingScene = false;
	}

	// =============================================================================================

	public void ResurrectPlayer(List<IResurrectionItem> ressurection_item_table, ResurrectionUI resurrection_ui)
	{
		StartCoroutine(ResurrectRoutine(ressurection_item_table, resurrection_ui));
	}

	IEnumerator ResurrectRoutine(List<IResurrectionItem> ressurection_item_table, ResurrectionUI resurrection_ui)
	{
		// Fades to dark red, fills the resurrection list while covered, then fades back; the
		// overlay stays active afterwards, and DisableOverlay can switch it off.
		yield return Fade(new Color(0.581f, 0, 0), 0, 1, 1f);

		resurrection_ui.Activate(ressurection_item_table);
		yield return Fade(new Color(0.581f, 0, 0), 1, 0, 1f);
	}

	// =============================================================================================

	public IEnumerator Fade(Color color, float alpha_from, float alpha_to, float duration = 1f)
	{
		// Uses unscaled time, so fades run even when Time.timeScale is 0. Mathf.Lerp clamps, so a
		// frame that overshoots duration still stops at alpha_to. Example: a duration of 0.5 with
		// 0.2 s frames gives alpha 0.4, 0.8, then 1.
		float time = 0;

		color.a = alpha_from;
		overlay.color = color;
		overlay.gameObject.SetActive(true);
		while(time < duration)
		{
			yield return null;
			time += Time.unscaledDeltaTime;
			color.a = Mathf.Lerp(alpha_from, alpha_to, time / duration);
			overlay.color = color;
		}

		// Needed when duration is 0 or less and the loop never runs; otherwise it repeats the
		// clamped last value.
		color.a = alpha_to;
		overlay.color = color;

		// One more frame so the final colour is drawn before the caller continues.
		yield return null;
	}
}
