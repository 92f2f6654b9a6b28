/*
 * Wraps a single PlatformPlayerPage: the overloads set the page up as a two-button prompt or as a
 * waiting message, then show it. A waiting message can hold a minimum time on screen, and a close
 * asked for during that time is remembered and carried out when the wait ends.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using Utility.Audio;
using Utility.Localization;

public class PlatformDialog : Dialog
{

    public PlatformPlayerPage playerPage;

    private bool isWaiting;
    private bool isWaitingToClose;

    public void OpenPlayerPage(I2LocalizationTerm message_term, UnityAction action_callback, UnityAction continue_callback, params object[] message_params)
    {
        playerPage.Initialize(message_term, action_callback, continue_callback, message_params);

        Enable();
    }

    public void OpenPlayerPage(I2LocalizationTerm message_term, ILocalizationTerm action_wait_term, UnityAction action_callback, UnityAction continue_callback, params object[] message_params)
    {
        playerPage.Initialize(message_term, action_wait_term, action_callback, continue_callback, message_params);

        Enable();
    }

    public void OpenPlayerPage(I2LocalizationTerm wait_term, float wait_duration = 0)
    {
        isWaitingToClose = false;

        playerPage.Initialize(wait_term);

        Enable();

        StartCoroutine(Wait(wait_duration));
    }

    /// <summary>
    /// Returns false while a wait is running and closes later instead; true means the page was
    /// closed now.
    /// </summary>
    public bool ClosePlayerPage()
    {
        if (isWaiting)
        {
            isWaitingToClose = true;
            return false;
        }

        isWaitingToClose = false;

        playerPage.Close();

        return true;
    }

    private void Enable()
    {
        // An already active dialog moves to the page, and an inactive one is enabled on it.
        if (gameObject.activeSelf)
        {
            NextPage(playerPage);
        }
        else
        {
            Enable(playerPage);
        }
    }

    /// <summary>
    /// Skips one frame, then counts unscaled time, so the wait also runs while Time.timeScale is 0.
    /// With a duration of 0 it lasts one frame.
    /// </summary>
    private IEnumerator Wait(float duration)
    {
        isWaiting = true;

        float time = 0;

        yield return null;

        while (time < duration)
        {
            yield return null;
            time += Time.unscaledDeltaTime;
        }

        isWaiting = false;

        if (isWaitingToClose)
        {
            ClosePlayerPage();
        }
    }
}
