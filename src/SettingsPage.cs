/*
 * Settings dialog page. On enable it loads the session's audio volumes into three scrollbars and
 * wires the present controls to handlers. On disable it saves the session settings and removes
 * those handlers. Volume changes write straight into the session settings, resolution and screen
 * mode apply to Screen at once, and buttons move to other dialog pages through NextPage. Most
 * controls are optional and null-checked, but the three volume scrollbars are used
 * unconditionally.
 */
using UnityEngine;
using UnityEngine.UI;
using Utility.Audio;
using Utility.Camera;
using Utility.Localization;

public class SettingsPage : DialogPage
{
	public Pager resolution;
	public Pager screenMode;
	public Scrollbar brightness;
	public Scrollbar music;
	public Scrollbar ambience;
	public Scrollbar sfx;
	public Button configureControls;
	public Button chooseLanguage;
	public Button back;

	public ConfirmDialogButton clearProfile;
	public DialogPage configureControlsPage;
	public DialogPage languagePage;

	protected override void OnEnable()
	{
		base.OnEnable();

		// Each slider value is set before its listener is added, so loading the saved volumes does
		// not fire the change handlers or the SFX preview sound.
		if (AudioManager.ItIsInitialized)
		{
			music.value = GALNOTIA.Session.Settings.MusicVolume;
			music.onValueChanged.AddListener(OnMusicVolumeChanged);

			ambience.value = GALNOTIA.Session.Settings.AmbienceVolume;
			ambience.onValueChanged.AddListener(OnAmbienceVolumeChanged);

			sfx.value = GALNOTIA.Session.Settings.SfxVolume;
			sfx.onValueChanged.AddListener(OnSFXVolumeChanged);
		}
		else
		{
			// Without an initialized audio manager the sliders are left non-interactive and keep
			// whatever values they already had.
			music.interactable = false;
			ambience.interactable = false;
			sfx.interactable = false;
		}

		if (resolution != null)
		{
			InitializeResolutionPager();
		}

		if (screenMode != null)
		{
			InitializeScreenModePager();
		}

		if (brightness != null)
		{
			// Brightness always opens at the midpoint rather than at a stored value.
			brightness.value = 0.5f;
			brightness.onValueChanged.AddListener(OnBrightnessChanged);
		}

		// The controls button gets a handler only when its object is active at enable time.
		if (configureControls != null && configureControls.gameObject.activeSelf)
		{
			configureControls.onClick.AddListener(OnConfigureControls);
		}

		if (chooseLanguage != null)
		{
			chooseLanguage.onClick.AddListener(OnChooseLanguage);
		}

		if (clearProfile != null)
		{
			clearProfile.Initialize(this, OnClearProfile);
		}

		if (back != null)
		{
			back.onClick.AddListener(OnBack);
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		// Settings are saved once, when the page closes, not on each slider change.
		GALNOTIA.Session.Settings.Save();

		if (configureControls != null)
		{
			configureControls.onClick.RemoveListener(OnConfigureControls);
		}

		music.onValueChanged.RemoveListener(OnMusicVolumeChanged);
		ambience.onValueChanged.RemoveListener(OnAmbienceVolumeChanged);
		sfx.onValueChanged.RemoveListener(OnSFXVolumeChanged);

		if (resolution != null)
		{
			resolution.OnValueChanged.RemoveListener(OnResolutionChanged);
		}

		if (screenMode != null)
		{
			screenMode.OnValueChanged.RemoveListener(OnScreenModeChanged);
		}

		if (brightness != null)
		{
			brightness.onValueChanged.RemoveListener(OnBrightnessChanged);
		}

		if (chooseLanguage != null)
		{
			chooseLanguage.onClick.RemoveListener(OnChooseLanguage);
		}

		if (back != null)
		{
			back.onClick.RemoveListener(OnBack);
		}
	}

	private void OnBack()
	{
		NextPage(null);
	}

	private void InitializeResolutionPager()
	{
		ScreenHelper.Resolution[] resolutionTable = ScreenHelper.GetResolutionTable();
		string[] optionTable = new string[resolutionTable.Length];
		int defaultIndex = 0;

		for (int i = 0; i < resolutionTable.Length; ++i)
		{
			var resolutionData = resolutionTable[i];

			// The pager starts on the entry whose width and height match Screen.currentResolution.
			// With no match it falls back to index 0.
			if (Screen.currentResolution.width == resolutionData.width && Screen.currentResolution.height == resolutionData.height)
			{
				defaultIndex = i;
				if (1 < resolutionData.supportedRefreshRateTable.Count)
				{
					Debug.LogWarning("Multiple refresh rates!");
				}
			}

			// Labels read like "1920 X 1080". Pager indices follow the order of
			// ScreenHelper.GetResolutionTable, which OnResolutionChanged relies on.
			optionTable[i] = resolutionData.width + " X " + resolutionData.height;
		}

		resolution.Initialize(optionTable, defaultIndex);
		resolution.OnValueChanged.AddListener(OnResolutionChanged);
	}

	private void InitializeScreenModePager()
	{
		PagerItem[] pagerItemTable =
		{
			new LocalizedPagerItem(new I2LocalizationTerm("Fullscreen")),
			new LocalizedPagerItem(new I2LocalizationTerm("Windowed"))
		};
		// Index 0 means fullscreen and 1 means windowed, matching the item order above and the
		// test in OnScreenModeChanged.
		screenMode.Initialize(pagerItemTable, Screen.fullScreen ? 0 : 1);
		screenMode.OnValueChanged.AddListener(OnScreenModeChanged);
	}

	private void OnResolutionChanged(int index)
	{
		// The table is fetched again here, so the index maps correctly only if GetResolutionTable
		// returns the same order as when the pager was built.
		var resolution = ScreenHelper.GetResolutionTable()[index];
		// The current fullscreen flag is kept. The following line requires a
		// CameraAspectRatioManager to exist in the scene.
		Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen);
		Object.FindObjectOfType<CameraAspectRatioManager>().UpdateAspect(true);
	}

	private void OnScreenModeChanged(int index)
	{
		Screen.fullScreen = index == 0;
	}

	private void OnBrightnessChanged(float value)
	{
		Debug.Log(":TODO: Implement");
	}

	private void OnMusicVolumeChanged(float value)
	{
		GALNOTIA.Session.Settings.MusicVolume = value;
	}

	private void OnAmbienceVolumeChanged(float value)
	{
		GALNOTIA.Session.Settings.AmbienceVolume = value;
	}

	private void OnSFXVolumeChanged(float value)
	{
		GALNOTIA.Session.Settings.SfxVolume = value;
		// A sample sound plays on each change, so the new effects level can be heard.
		AudioManager.Instance.Play(AudioTrigger.SETTINGS_SFX);
	}

	private void OnConfigureControls()
	{
		NextPage(configureControlsPage);
	}

	private void OnChooseLanguage()
	{
		NextPage(languagePage);
	}

	private void OnClearProfile()
	{
		GALNOTIA.Session.Session.Profile.Clear();
	}
}
