/*
 * Shows a whole-second countdown in the attached Text and plays a sound each time the number
 * changes. When it reaches zero it shows START, plays a whistle, fires OnCountdownComplete, holds
 * for one second, then fades the text out over one more second and clears it. StartCountdown stops
 * any running countdown first. Holding Left Shift and pressing C restarts a 3-second countdown.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utility.Audio;

[RequireComponent(typeof(Text) )]
public class Countdown : MonoBehaviour
{
    public UnityEvent OnCountdownComplete { get; private set; }

    private Text text = null;

    private void Awake()
    {
        this.text = base.GetComponent<Text>();
        this.text.text = string.Empty;

        // Created in Awake, so listeners can subscribe before any countdown starts. OnDestroy
        // removes them all.
        this.OnCountdownComplete = new UnityEvent();
    }

    private void Update()
    {
        if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.C))
        {
            StopAllCoroutines();
            StartCountdown(3);
        }
    }

    private void OnDestroy()
    {
        if (OnCountdownComplete != null)
        {
            OnCountdownComplete.RemoveAllListeners();
        }
    }

    public void StartCountdown(int count)
    {
        StopAllCoroutines();
        StartCoroutine( CountdownRoutine(count) );
    }

    private IEnumerator CountdownRoutine(float time)
    {
        int count = 0;
        while (time > 0)
        {
            // The shown number is the remaining time rounded up. Starting from 3, it shows 3 while
            // time is above 2, then 2, then 1, and plays the tick only on each change.
            int new_count = Mathf.CeilToInt(time);

            if (new_count != count)
            {
                count = new_count;
                text.color = Color.white;
                text.text = count.ToString();
                AudioManager.Instance.Play(AudioTrigger.UI_COUNTDOWN);
            }

            yield return null;
            // Clamped at zero, so the loop ends cleanly on the last frame instead of going
            // negative.
            time = Mathf.Max(0, time - Time.deltaTime);
        }

        text.text = "START";
        AudioManager.Instance.Play(AudioTrigger.MISC_WHISTLE);

        if (OnCountdownComplete != null)
        {
            OnCountdownComplete.Invoke();
        }

        yield return new WaitForSeconds(1);

        // Time is reused as a one-second alpha ramp from 1 down to 0. The text was set to white on
        // each number, so the fade starts from opaque white.
        time = 1;
        Color text_color = text.color;
        while (time > 0)
        {
            text_color.a = time;
            text.color = text_color;

            yield return null;
            time -= Time.deltaTime;
        }

        text.text = string.Empty;
    }
}
