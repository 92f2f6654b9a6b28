/*
 * Plays a timed splash sequence by animating the alpha of a full-screen foreground image along
 * fadeInCurve, showing each logo sprite in turn between fades. Activate starts the sequence only
 * on Xbox One and marks it complete at once elsewhere; Deactivate cuts it short with one final
 * fade. All fade coroutines share fadeTime, so each fade starts from wherever the previous one
 * stopped rather than from a fixed end. Callers poll IsCompleted to know when the sequence has
 * finished.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Utility.Memory;

public class SplashScreen : MonoBehaviour {

    public AnimationCurve fadeInCurve;
    [StreamingResource(typeof(Sprite))]
    public SpriteResource[] logos;

    public Image background;
    public Image logo;
    public Image foreground;

    public float logoHeight;

    float fadeDuration = 0;
    float fadeTime = 0;


    public bool IsCompleted { get; private set; }

    void Awake()
    {
        // The fade length is the time of the curve's last key, so fadeTime runs between 0 and that
        // time; a curve with no keys throws here.
        fadeDuration = fadeInCurve.keys[fadeInCurve.keys.Length - 1].time;
        fadeTime = 0;
        IsCompleted = false;
    }

    //uses coroutine for animation
    public void Activate()
    {
        // Only Xbox One plays the animated sequence; every other platform reports completion
        // without showing anything.
        switch (Application.platform)
        {
            case RuntimePlatform.XboxOne:
                StopAllCoroutines();
                StartCoroutine(SplashRoutine());
                break;
            default:
                //immediatly complete
                IsCompleted = true;
                break;
        }
    }
    /// <summary>
    /// Completes the splash build in later time - gracefully
    /// </summary>
    public void Deactivate()
    {
        // Stopping SplashRoutine first keeps two coroutines from moving the shared fadeTime at
        // once.
        StopAllCoroutines();
        StartCoroutine(DeactivateRoutine());

    }

    IEnumerator SplashRoutine()
    {
        //fade in
        foreground.enabled = true;
        yield return FadeInRoutine();

        background.enabled = logo.enabled = true;

        // For each logo the foreground first sits at the curve's end value, the sprite is swapped,
        // then a fade out and a fade in reveal and hide it.
        foreach (var l in logos)
        {
            //set the image parameters
            var logo_sprite = l.Prefab;
            logo.sprite = logo_sprite;

            logo.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, logoHeight);
            // Width keeps the sprite's aspect ratio at the fixed height: a 400x100 sprite with
            // logoHeight 50 gets width 400 * (50 / 100) = 200.
            logo.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, logo_sprite.rect.width * (logoHeight / logo_sprite.rect.height));

            //fade out
            yield return FadeOutRoutine();
            //fade in
            yield return FadeInRoutine();
        }

        logo.enabled = false;
        background.enabled = false;

        //fade out
        yield return FadeOutRoutine();
        foreground.enabled = false;

        IsCompleted = true;
    }

    /// <summary>
    /// Fades in from the current fadeTime, so an interrupted fade out continues smoothly, then
    /// hides the logo and fades out; IsCompleted is set only after both fades.
    /// </summary>
    IEnumerator DeactivateRoutine()
    {
        //start logo fade in
        yield return FadeInRoutine();

        //deactivete logo
        background.enabled = logo.enabled = false;

        //fade out the screen
        yield return FadeOutRoutine();
        foreground.enabled = false;


        IsCompleted = true;
    }

    IEnumerator FadeInRoutine()
    {
        // Alpha is applied before the yield, so the first frame shows the starting value; unscaled
        // time keeps the fade running while Time.timeScale is zero.
        while (fadeTime < fadeDuration)
        {
            SetForgroundAlpha(fadeTime);

            yield return null;
            fadeTime += Time.unscaledDeltaTime;
        }
        // Clamping to the exact end removes the overshoot from the last frame's delta.
        fadeTime = fadeDuration;
        SetForgroundAlpha(fadeTime);
    }

    IEnumerator FadeOutRoutine()
    {
        while (0 < fadeTime)
        {
            SetForgroundAlpha(fadeTime);

            yield return null;
            fadeTime -= Time.unscaledDeltaTime;
        }
        fadeTime = 0;
        SetForgroundAlpha(fadeTime);
    }

    void SetForgroundAlpha(float time)
    {
        var color = foreground.color;
        color.a = fadeInCurve.Evaluate(time);
        foreground.color = color;
    }

}
