/*
 * Runs the title screen. Awake resets the menu state, and Start builds the intro and picks a path:
 * multiplayer opens the dialog at once, while adventure clears the game state and waits on the
 * press-start prompt. Update polls for a press once an input module exists, and that press opens
 * the dialog through the StartGame coroutine. Choosing Adventure saves settings, loads the
 * adventure level table and plays the intro. OnDialogClosed unhooks itself, so each opening of the
 * dialog pairs with one listener.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System.Collections;
using Utility.Audio;
using Utility.Setting;
using UnityEngine.Audio;
using InControl;

public class GameMenu : MonoBehaviour
{
	// Dialog Screen
    public Dialog menuDialog;
	
	// Multiplayer Options Screen
	public DialogPage multiplayerInitialPage;
	public DialogPage mainMenuPage;
	public DialogPage battleJoinPage;

    // UI
	public GameObject gameTitle;
	public GameObject pressStart;

    // Other Assets
	public GameObject introContainer;
	public Image fade;

    InControlInputModule inputModule;
    private LevelInformation levelInformation;


	// Intro
    public GameObject introPrefab;
	/// <summary>
	/// Instance created in Start from introPrefab; StartIntro relies on it.
	/// </summary>
	private Intro3DAnimation intro;
    /// <summary>
    /// Set by StartIntro so that closing the dialog afterwards doesn't bring the press-start prompt
    /// back over the intro.
    /// </summary>
    private bool introIsPlaying;
    public AudioMixerSnapshot regularSnapshot;
    public AudioMixerSnapshot introAudioSnapshot;

    public float trailerAutoStartDelay = 15; // In seconds

    #region Button Triggers

    public void OnButtonHover()
    {
        AudioManager.Instance.Play(AudioTrigger.UI_HOVER);
    }

    public void OnButtonSubmit()
    {
        AudioManager.Instance.Play(AudioTrigger.UI_SUBMIT);
    }

    public void OnButtonMoveSlider()
    {
        AudioManager.Instance.Play(AudioTrigger.UI_HOVER);
    }

    #endregion

    /// <summary>
    /// Snaps the mixer to the regular snapshot with zero transition time. It ends any profile run
    /// still open from earlier play. It reads the level tables from a LevelInformation on this same
    /// GameObject.
    /// </summary>
    void Awake()
    {
        menuDialog.gameObject.SetActive(false);
        regularSnapshot.TransitionTo(0);
        levelInformation = GetComponent<LevelInformation>();
        FileHelper.ItReadsFromResources = levelInformation.loadFromResources;

        if (GameManager.Profile != null)
        {
            GameManager.Profile.EndRun();
        }
		
        if (!InControlSingleton.Instance.IsInitialized)
        {
            Debug.Log("Initializing InControl");
        }
        InControlDeviceManager.Initialize();
    }

    void Start()
    {
		introContainer = Instantiate(introPrefab) as GameObject;
		introContainer.name = "Intro";
		introIsPlaying = false;

        AudioManager.Instance.Play(AudioTrigger.MUSIC_MENU);

        // The signed-in user UI is switched on here and switched off again in OnDestroy.
        GALNOTIA.Session.Session.EnableSignedInUserUI();

		intro = introContainer.GetComponent<Intro3DAnimation>();

		gameTitle.SetActive(true);

        // Multiplayer >> Dialog Open
        if (GameManager.Instance.IsMultiplayer)
        {
            pressStart.SetActive(false);
            // In multiplayer the press-start step is skipped and the dialog opens straight on the
            // three given pages.
            menuDialog.Enable(multiplayerInitialPage, mainMenuPage, battleJoinPage);
            menuDialog.OnDialogClosed.AddListener(OnDialogClosed);
        }
        // Adventure >> Go to dialog/pressStart
        else
        {
            GameManager.Instance.Clear();
            InControlSingleton.Instance.ClearAllPlayerActions();
            pressStart.SetActive(true);
        }
    }

	void Update () 
    {
        // The InControl input module is fetched lazily from the current EventSystem, so no press
        // is read until one exists.
        if (inputModule)
        {
            // Press Start to start game
            if (pressStart.activeSelf)
            {
                if (Input.anyKeyDown || InControlDeviceManager.AnyButtonDown)
                {
                    // StartGame hides pressStart before its first yield, so this fires once per
                    // press and not on every following frame.
                    StartCoroutine(StartGame());
                }

            }
        }
        else
        {
            if (EventSystem.current != null)
            {
                inputModule = EventSystem.current.GetComponent<InControlInputModule>();
            }
        }
	}

    void OnDestroy()
    {
        GALNOTIA.Session.Session.DisableSignedInUserUI();
        regularSnapshot.TransitionTo(0);
    }

	private IEnumerator StartGame()
	{
        AudioManager.Instance.Play(AudioTrigger.UI_SUBMIT);

		pressStart.SetActive(false);

        // Waiting one frame means the dialog only becomes active in the frame after the press that
        // opened it.
        yield return null;
        menuDialog.gameObject.SetActive(true);
		menuDialog.OnDialogClosed.AddListener(OnDialogClosed);
	}

	/// <summary>
	/// The name is parsed without regard to case, so "adventure" gives GameType.Adventure; an
	/// unknown name makes Enum.Parse throw.
	/// </summary>
	public void StartGame(string game_type_name)
	{
		StartGame((GameType)System.Enum.Parse(typeof(GameType), game_type_name, true));
	}

	public void StartGame(GameType game_type)
	{
        // Settings are saved for every game type before the switch.
        SettingManager.Instance.Save();

		switch (game_type)
		{
		case GameType.Adventure:
            LevelManager.Instance.Initialize(levelInformation.adventureLevelTable);
            menuDialog.Disable();
			gameTitle.SetActive(false);
            pressStart.gameObject.SetActive(false);
			StartIntro();
			break;

		case GameType.Battle:
			// Battle takes no action in this method.
			break;
		}
	}

	private void OnDialogClosed()
	{
		menuDialog.OnDialogClosed.RemoveListener(OnDialogClosed);

        if (!introIsPlaying)
        {
            pressStart.SetActive(true);
        }

        EventSystem.current.SetSelectedGameObject(pressStart);
        // Also ends a StartGame coroutine that is still waiting for its frame.
        StopAllCoroutines();
	}

	private void StartIntro()
	{
        introIsPlaying = true;
		pressStart.SetActive(false);
		gameTitle.SetActive(false);

		AudioManager.Instance.Play(AudioTrigger.MUSIC_GAME_INTRO);
        // Fades to the intro snapshot over 35 seconds while the intro music plays.
        introAudioSnapshot.TransitionTo(35);

		intro.StartIntro();
	}
}
