/*
 * Plays the intro sequence. StartIntro shows the skip prompt after one second and scrolls the
 * background down. That scroll then slides the character in and plays the closeup animation. A
 * shared speed multiplier scales the clocks of both coroutines. Skipping, by the submit action or
 * by Skip, raises it and the animator speed to 10, so the rest plays ten times faster.
 */
using System.Collections;
using System.Collections.Generic;
using InControl;
using Utility.Audio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[RequireComponent(typeof (RectTransform))]
public class IntroAnimation : MonoBehaviour
{
    public RectTransform background;
    public RectTransform character;
    public GameObject skipIntroUI;

    private float speed;
    private SimpleAnimatorController animatorController;
    private InControlInputModule inputModule;

    void Start()
    {
        speed = 1f;
        animatorController = GetComponent<SimpleAnimatorController>();
        AudioManager.Instance.Initialize();
    }

    void Update()
    {
        // inputModule is null until StartIntro runs, so earlier submit presses are ignored. Hiding
        // the prompt makes the skip happen only once.
        if (skipIntroUI.activeSelf && inputModule != null && inputModule.SubmitAction.WasPressed)
        {
            speed = 10f;
            animatorController.Speed = 10f;
            skipIntroUI.SetActive(false);
        }
    }


    public void StartIntro()
    {
        StartCoroutine(ActivateSkipUI(1));
        StartCoroutine(ScrollBackground(5));
        inputModule = EventSystem.current.GetComponent<InControlInputModule>();
    }

    /// <summary>
    /// Has the same effect as pressing submit in Update. It works only while the skip prompt is
    /// visible, which is from one second into the intro.
    /// </summary>
    public void Skip()
    {
        if (skipIntroUI.activeSelf)
        {
            speed = 10f;
            animatorController.Speed = 10f;
            skipIntroUI.SetActive(false);
        }
    }

    private IEnumerator ActivateSkipUI(float duration)
    {
        yield return new WaitForSeconds(duration);
        skipIntroUI.SetActive(true);
    }

    private IEnumerator ScrollBackground(float duration)
    {
        background.anchorMin = new Vector2(0, 0);
        background.anchorMax = new Vector2(1, 0);
        background.pivot = new Vector2(0.5f, 0);
        float time = 0;

        Vector2 anchored_position = background.anchoredPosition;
        // The background is bottom-anchored, so this y lines its top up with the screen top. It is
        // then lerped to 0.
        float position_y = Screen.height - background.sizeDelta.y;
        while (time < duration)
        {
            anchored_position.y = Mathf.Lerp(position_y, 0, time/duration);
            background.anchoredPosition = anchored_position;
            yield return null;
            // Time advances after the yield and is scaled by speed. At speed 10, a 5-second scroll
            // takes 0.5 seconds.
            time += Time.deltaTime * speed;
        }

        // Snaps to the exact end, because the loop exits before the lerp factor reaches 1.
        anchored_position.y = 0;
        background.anchoredPosition = anchored_position;

        StartCoroutine(MoveCharacter(5));
    }

    private IEnumerator MoveCharacter(float duration)
    {
        character.gameObject.SetActive(true);
        float time = 0;
        // The character drops from half the screen height to its anchor.
        float position_y = Screen.height/2;
        Vector2 anchored_position = character.anchoredPosition;
        while (time < duration)
        {
            anchored_position.y = Mathf.Lerp(position_y, 0, time/duration);
            character.anchoredPosition = anchored_position;
            yield return null;
            time += Time.deltaTime * speed;
        }

        anchored_position.y = 0;
        character.anchoredPosition = anchored_position;

        animatorController.Play("closeup");
    }

    public void PlayEagleSFX()
    {
        AudioManager.Instance.Play(AudioTrigger.MISC_EAGLE);
    }

    public void PlayHorseSFX()
    {
        // The horse sound plays only while the skip prompt is visible, so it is silent before the
        // first second and after a skip.
        if (skipIntroUI.activeSelf)
        {
            AudioManager.Instance.Play(AudioTrigger.MISC_HORSE);
        }
    }

    public void StartGame()
    {
        // Load Intermission
        SceneManager.LoadScene("IntermissionScreen");
    }
}
