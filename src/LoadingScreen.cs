/*
 * Runs the boot screen. It shows the splash, then runs the queued load jobs in order, starting the
 * session once they all finish. It moves to the main menu when the splash is done, the session is
 * ready and the screen has stayed up past its minimum time.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadingScreen : MonoBehaviour 
{
    public SplashScreen splashScreen;
    public List<ILoadJob> pendingJobs;

    public GameObject loadingContainer;
    public GameObject backgroundContainer;

	private float startTime;
    private float currentScreenTime;
    private float minimumScreenTime = 3;
    private bool isRequestingDefaultUser;
    private bool completed;

    private void Awake()
    {
        pendingJobs = new List<ILoadJob>();
        pendingJobs.Add(new LoadSceneJob("managers"));


        Cursor.visible = false;
        isRequestingDefaultUser = false;
        completed = false;
        
        startTime = Time.realtimeSinceStartup;
        loadingContainer.SetActive(false);
        backgroundContainer.SetActive(false);
        splashScreen.Activate();
    }

	void Start () 
	{
        foreach (ILoadJob job in pendingJobs)
        {
            job.Execute();
        }
	}
	
	void Update () 
	{
        if (completed)
        {
            return;
        }

        if (splashScreen.IsCompleted)
        {
            // Screen time only counts after the splash has finished.
            currentScreenTime += Time.deltaTime;
        }

        if (splashScreen.IsCompleted && !loadingContainer.activeInHierarchy)
        {
            loadingContainer.SetActive(true);
            backgroundContainer.SetActive(true);
        }

        foreach (ILoadJob job in pendingJobs)
        {
            // Only the first unfinished job advances each frame; returning also defers the session
            // and completion checks.
            if (!job.IsCompleted)
            {
                job.Update();
                return;
            }
        }

        // Clearing the list makes the session start run once.
        if (pendingJobs.Count > 0)
        {
            GALNOTIA.Session.Session.OnStart();
            pendingJobs.Clear();
        }

        if (splashScreen.IsCompleted && GALNOTIA.Session.Session.IsReady && currentScreenTime > minimumScreenTime)
        {
            OnCompleted();
        }
	}

    private void OnCompleted()
    {
        Utility.Audio.AudioManager.Instance.Play(Utility.Audio.AudioTrigger.MUSIC_MENU);
        PersistentUI.Instance.LoadMenuScene("MainMenu");
        // Stops further Update work, so the menu scene is requested only once.
        completed = true;
    }
}
