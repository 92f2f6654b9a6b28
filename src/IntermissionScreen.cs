/*
 * Shows a loading interlude between levels. OnEnable starts the pending level job from
 * PersistentUI, and Initialize sets up the adventure or multiplayer layout one frame later. Update
 * drives the job only after a minimum wait. When the job finishes, OnLoadLevelCompleted passes it
 * to LevelManager and swaps the loading panel for a continue button. OnContinue then loads the
 * Game or Battle scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Utility.Audio;

public class IntermissionScreen : MonoBehaviour
{
    public RectTransform[] levelThumbnails;
    public GameObject playerSprite;
    public GameObject progressionBar;
    public GameObject progressionBarDot;
    public Text chapterTitle;
    public Image chapterBackground;

    /// <summary>
    /// Each mode has its own loading and continue containers and button; Initialize copies one set
    /// into the current* fields used afterwards.
    /// </summary>
    public GameObject AdventureLoadingContainer;
    public GameObject MPLoadingContainer;

    public GameObject levelsBar;

    public GameObject AdventureContinueContainer;
    public GameObject MPContinueContainer;

    private GameObject currentLoadingContainer;
    private GameObject currentContinueContainer;
    
    public InControlButton AdventureContinueButton;
    public InControlButton MPContinueButton;
    private InControlButton currentContinueButton;

    private LevelInfo levelInfo;
    private int numberOfLevels;
    private LoadLevelJob loadingLevel;

    private float time;
    /// <summary>
    /// Seconds that must pass before Update starts driving the load job.
    /// </summary>
    private float minimumLoadingTime = 2;

    void OnEnable()
    {
        loadingLevel = PersistentUI.Instance.LoadingLevel;
        loadingLevel.Execute();
        levelInfo = loadingLevel.LevelInfo;
        Coroutine initialize = StartCoroutine(Initialize());

        // If the job is already done, completion waits for Initialize to finish, because
        // OnLoadLevelCompleted uses the current* containers and button that Initialize assigns.
        if (loadingLevel == null || loadingLevel.IsCompleted)
        {
            StartCoroutine(CompleteAfterInitialize(initialize));
        }
        else
        {
            // Otherwise completion comes through the job's OnCompleted event.
            loadingLevel.OnCompleted.AddListener(OnLoadLevelCompleted);
        }
    }

    private IEnumerator CompleteAfterInitialize(Coroutine initialize)
    {
        // Yielding a Coroutine resumes only after that coroutine has finished.
        yield return initialize;
        OnLoadLevelCompleted(loadingLevel);
    }

    private IEnumerator Initialize()
    {
        // Setup runs one frame after OnEnable. Load progress driven from Update only begins after
        // minimumLoadingTime, which is well past that frame.
        yield return null;

        if (LevelManager.Instance != null)
        {
            // numberOfLevels stays 0 when there is no LevelManager. UpdateLevelThumbnails uses it
            // to split half-lit from dark thumbnails.
            numberOfLevels = LevelManager.Instance.LevelInfoTable.Length;
        }

        if (levelInfo.chapterTitle != null)
        {
            chapterTitle.text = levelInfo.chapterTitle;
        }

        chapterBackground.sprite = levelInfo.intermissionBackground.Prefab;

        if (GameManager.Instance.GameType == GameType.Adventure)
        {
            // Adventure shows the player sprite, progression bar, title and level bar, and hides
            // every multiplayer element.
            SetContentActiveState(true);
            currentLoadingContainer = AdventureLoadingContainer;
            currentContinueContainer = AdventureContinueContainer;
            currentContinueButton = AdventureContinueButton;

            MPLoadingContainer.SetActive(false);
            MPContinueContainer.SetActive(false);
            MPContinueButton.gameObject.SetActive(false);

            UpdateLevelThumbnails();
            UpdateDots();
            UpdatePlayer();
        }
        else
        {
            // Any other game type hides the progression content and uses the multiplayer
            // containers.
            SetContentActiveState(false);
            currentLoadingContainer = MPLoadingContainer;
            currentContinueContainer = MPContinueContainer;
            currentContinueButton = MPContinueButton;

            AdventureLoadingContainer.SetActive(false);
            AdventureContinueContainer.SetActive(false);
            AdventureContinueButton.gameObject.SetActive(false);
        }
        currentContinueContainer.SetActive(false);
        currentLoadingContainer.SetActive(true);

        AudioManager.Instance.Initialize();
        AudioManager.Instance.Play(AudioTrigger.MUSIC_INTERMISSION);
    }

    void Update()
    {
        // The job is advanced only while incomplete and after time exceeds 2 seconds, so the
        // loading panel stays up at least that long.
        if (!loadingLevel.IsCompleted && time > minimumLoadingTime)
        {
            loadingLevel.Update();
        }

        time += Time.deltaTime;
    }

    private void SetContentActiveState(bool state)
    {
        playerSprite.SetActive(state);
        progressionBar.SetActive(state);
        chapterTitle.gameObject.SetActive(state);
        levelsBar.SetActive(state);
    }



    /// <summary>
    /// Instantiates one dot per level thumbnail at the bar's position, parents it to the bar and
    /// scales it to 5.
    /// </summary>
    private void UpdateDots()
    {
        GameObject dot;

        List<GameObject> dots = new List<GameObject>();

        for (int i = 0; i < levelThumbnails.Length; i++)
        {
            dot = Object.Instantiate(progressionBarDot, progressionBar.transform.position, Quaternion.identity) as GameObject;
            dot.transform.SetParent(progressionBar.transform);
            dot.transform.localScale = new Vector3(5, 5, 5);
            dots.Add(dot);
        }
    }

    /// <summary>
    /// Animates the player marker from the previous thumbnail to the one matching PlayerLevel,
    /// clamped to the last. With 5 thumbnails, level 2 moves from index 1 to 2, and level 7 moves
    /// from 3 to 4. Level 0 shows no movement.
    /// </summary>
    private void UpdatePlayer()
    {
        int dest_thumbnail;

        int player_level = LevelManager.Instance.PlayerLevel;

        if (player_level == 0)
        {
            return;
        }

        if (player_level < levelThumbnails.Length)
        {
            dest_thumbnail = player_level;
        }
        else
        {
            dest_thumbnail = levelThumbnails.Length - 1;
        }

        StartCoroutine(MovePlayer(levelThumbnails[dest_thumbnail - 1], levelThumbnails[dest_thumbnail]));
    }

    /// <summary>
    /// The sprite jumps to the origin's x and then moves right at 175 units per second until it
    /// reaches or passes the destination's x. Thumbnails 350 apart take about two seconds. If the
    /// destination lies to the left, the loop never runs.
    /// </summary>
    private IEnumerator MovePlayer(RectTransform origin, RectTransform destination)
    {
        yield return null;

        float increment = 175;

        RectTransform player_transform = playerSprite.GetComponent<RectTransform>();
        Vector3 player_position = player_transform.anchoredPosition;
        player_position.x = origin.anchoredPosition.x;
        player_transform.anchoredPosition = player_position;

        while (player_position.x < destination.anchoredPosition.x)
        {
            player_position.x += increment * Time.deltaTime;
            player_transform.anchoredPosition = player_position;
            yield return null;

        }
    }

    /// <summary>
    /// Thumbnails below chapterNumber are fully opaque. Those from chapterNumber up to half of
    /// numberOfLevels (integer division) get half alpha, and the rest turn black at 0.25 alpha.
    /// With chapterNumber 2 and 10 levels, indices 0–1 are opaque, 2–4 are half and 5 onward are
    /// dark.
    /// </summary>
    private void UpdateLevelThumbnails()
    {
        Color tmpColor;

        for (int i = 0; i < levelThumbnails.Length; i++)
        {
            tmpColor = levelThumbnails[i].GetComponent<Image>().color;

            if (i < levelInfo.chapterNumber)
            {
                tmpColor.a = 1;
            }
            else if (i >= levelInfo.chapterNumber && i < numberOfLevels / 2)
            {
                tmpColor.a = .5f;
            }
            else
            {
                tmpColor = new Color(0, 0, 0, .25f);
            }


            levelThumbnails[i].GetComponent<Image>().color = tmpColor;
        }
    }

    private void OnLoadLevelCompleted(LoadJobBase job)
    {
        // Only LoadLevelJob is accepted; any other job type throws NotSupportedException.
        var level_job = job as LoadLevelJob;

        if (level_job == null)
        {
            throw new System.NotSupportedException();
        }

        LevelManager.Instance.LoadLevel(level_job);

        currentLoadingContainer.SetActive(false);
        currentContinueContainer.SetActive(true);

        // The continue button is bound to the default Submit action and calls OnContinue when
        // pressed.
        currentContinueButton.Enable(InControlDeviceManager.DefaultActionSet.SubmitAction, null, OnContinue);

        AudioManager.Instance.Play(AudioTrigger.LOADING_COMPLETE);
    }

    private void OnContinue(InControlButton sender)
    {
        if (GameManager.Instance.GameType == GameType.Adventure)
        {
            // In adventure, a rich presence event for the current level is sent before the Game
            // scene loads.
            new RichPresenceEvent(LevelManager.Instance.LevelInfo).Dispatch();
            PersistentUI.Instance.LoadMenuScene("Game");
        }
        else
        {
            PersistentUI.Instance.LoadMenuScene("Battle");
        }
    }
}
