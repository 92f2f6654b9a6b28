using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Utility.Audio;

/// <summary>
/// Base class for the in-game UI: player HUD container, pause dialog and fade overlay.
/// </summary>
public abstract class IngameUI : MonoBehaviour, IPausable, IPlatformPausable
{
	#region Public Exposed Variables

	/// <summary>
	/// Container that defines all relevant player UI
	/// </summary>
	public GameObject playerUIContainer;

	/// <summary>
	/// The UI to display when the player pauses the game
	/// </summary>
	public Dialog pauseDialog;

	/// <summary>
	/// The overlay for fading out of the scene
	/// </summary>
	public Image overlay;

	/// <summary>
	/// The pre-wind countdown.
	/// </summary>
	public Countdown countdown;

	/// <summary>
	/// The press to continue.
	/// </summary>
	public UIContinue pressToContinue;
	#endregion

	// Instance singleton
	public static IngameUI Instance { get; private set; }

	/// <summary>
	/// Singleton check: a second enabled instance destroys its own object and leaves the existing
	/// one in place.
	/// </summary>
	private void OnEnable()
	{
		if (IngameUI.Instance != null && IngameUI.Instance != this)
		{
			Debug.LogError("Mutiple IngameUI's found in scene!");
			Destroy(gameObject);
			return;
		}

		IngameUI.Instance = this;
	}

	public abstract void InitializePlayer(Player player);

	// Use this for initialization
	private void Awake()
	{
		// Hidden at start so ItBlocksUnpause reports false until a pause.
		this.pauseDialog.gameObject.SetActive(false);

		// IPausable functionality
		PauseManager.OnPlatformPause.AddListener(OnPlatformPause);
		// Registered in Awake and unregistered only in OnDestroy, so it stays registered while
		// disabled.
		PauseManager.RegisterPausable(this);
		PauseManager.RegisterPlatformPausable(this);
	}

	private void OnDisable()
	{
		if (IngameUI.Instance == this)
		{
			IngameUI.Instance = null;
		}
	}

	protected virtual void OnDestroy()
	{
		PauseManager.OnPlatformPause.RemoveListener(OnPlatformPause);
		PauseManager.UnregisterPausable(this);
		PauseManager.UnregisterPlatformPausable(this);
	}

	public IEnumerator Fade(float fade_duration)
	{
		float time = 0.0f;
		Color color = this.overlay.color;
		// Alpha rises from 0 toward 1 over the duration. A zero duration leaves the overlay
		// unchanged.
		while (time < fade_duration)
		{
			time += Time.deltaTime;
			color.a = time / fade_duration;
			this.overlay.color = color;
			yield return null;
		}
	}

	public bool ItBlocksPlatformUnpause
	{
		get { return false; }
	}

	public bool ItBlocksUnpause
	{
		// Unpausing is blocked while the pause dialog is showing.
		get { return this.pauseDialog.gameObject.activeSelf; }
	}

	public virtual void Pause()
	{
		// The game is paused before the dialog opens.
		PauseManager.Pause(true);
		EnablePauseDialog();
	}

	public void OnPause()
	{
	}

	/// <summary>
	/// A platform pause only shows the dialog and does not call PauseManager.Pause here.
	/// </summary>
	public virtual void OnPlatformPause()
	{
		EnablePauseDialog();
	}

	public virtual void OnUnpause()
	{
		// Reset the pause dialog and disable it
		if (this.pauseDialog.gameObject.activeSelf)
		{
			this.pauseDialog.OnUnpause();
		}
		// Restores the HUD that EnablePauseDialog hid.
		this.playerUIContainer.SetActive(true);
	}

	private void EnablePauseDialog()
	{
		this.playerUIContainer.SetActive(false);
		AudioManager.Instance.Play(AudioTrigger.UI_PAUSE_MENU);
		this.pauseDialog.gameObject.SetActive(true);
		// Closing the dialog unpauses the game.
		this.pauseDialog.OnDialogClosed.AddListener(this.OnPauseDialogClosed);
	}

	private void OnPauseDialogClosed()
	{
		PauseManager.Unpause(true);
	}
}
