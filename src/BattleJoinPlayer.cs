/*
 * Drives one join slot on the battle join screen: it owns a BattleJoinActionSet, reads that set's
 * submit and cancel presses each frame, and swaps its button prompt, label and portraits to match.
 * Initialize builds a fresh action set for a device and resets the three events; the action set's
 * attach and detach events then switch the slot between the JOIN and CONNECT looks. A first submit
 * joins and raises onJoined, and a further submit raises onSubmit. Cancel, or losing the device,
 * unjoins the slot and raises onCancel.
 */
using InControl;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utility.Localization;

public class BattleJoinPlayer : MonoBehaviour
{
    public BattleJoinPlayerEvent onJoined;
    public BattleJoinPlayerEvent onSubmit;
    public BattleJoinPlayerEvent onCancel;

    public Image portraitActive;
    public Image portraitInactive;

    public InControlButton button;
    public Text joinText;

    public Player.ID id;

    /// <summary>
    /// The running portrait fade, kept so that a new fade can stop it.
    /// </summary>
    private IEnumerator portraitFadeRoutine;

    public bool Joined { get; private set; }
    public BattleJoinActionSet JoinActionSet { get; private set; }



    /// <summary>
    /// Makes the first Update after each enable skip input, so a press still reported by WasPressed
    /// in that frame neither joins nor cancels.
    /// </summary>
    private bool ignoreFirstInput;




    private void Awake()
    {
        // Without an action set, the slot starts in the disconnected CONNECT look with its button
        // disabled.
        if (JoinActionSet == null)
        {
            OnDeviceDetached();
        }
    }

    private void OnEnable()
    {
        ignoreFirstInput = true;
    }

    void Update()
    {
        if(ignoreFirstInput)
        {
            ignoreFirstInput = false;
            return;
        }

        if (JoinActionSet != null)
        {
            // Cancel is checked first and counts only while joined; an unjoined slot's cancel
            // press falls through to the submit check.
            if (JoinActionSet.cancel.WasPressed && Joined)
            {
                OnCancel();
            }
            else if (JoinActionSet.submit.WasPressed)
            {

                OnSubmit();
            }
        }
    }

    public void InitializePortraitColor()
    {
        // Sets the starting look directly: the inactive portrait is fully opaque and the active
        // one fully transparent.
        Color color_in = portraitInactive.color;
        color_in.a = 1;
        portraitInactive.color = color_in;

        Color color_out = portraitActive.color;
        color_out.a = 0;
        portraitActive.color = color_out;
    }

    public bool Initialize(InputDevice input_device)
    {
        // Resets to the disconnected look first. If the slot was joined, this also unjoins it and
        // raises onCancel to the listeners still attached, before they are cleared below.
        OnDeviceDetached();

        if (onJoined == null)
        {
            onJoined = new BattleJoinPlayerEvent();
        }
        else
        {
            onJoined.RemoveAllListeners();
        }

        if (onSubmit == null)
        {
            onSubmit = new BattleJoinPlayerEvent();
        }
        else
        {
            onSubmit.RemoveAllListeners();
        }

        if (onCancel == null)
        {
            onCancel = new BattleJoinPlayerEvent();
        }
        else
        {
            onCancel.RemoveAllListeners();
        }


        if (JoinActionSet != null)
        {
            // The previous action set is disposed before it is replaced.
            JoinActionSet.Dispose();
        }

        JoinActionSet = new BattleJoinActionSet();
        JoinActionSet.onDeviceAttached.AddListener(OnDeviceAttached);

        // Returns whatever the new set's Initialize reports; callers add their listeners after
        // this method because it clears them.
        return JoinActionSet.Initialize(input_device);
    }

    public void Dispose()
    {
        // Acts only while an action set exists, so a second Dispose does nothing.
        if (JoinActionSet != null)
        {
            JoinActionSet.Dispose();
            JoinActionSet = null;

            onJoined.RemoveAllListeners();
            onSubmit.RemoveAllListeners();
            onCancel.RemoveAllListeners();
        }
    }

    private void OnDeviceAttached()
    {
        // Detach is listened to only after a device attaches, and OnDeviceDetached removes this
        // listener again.
        JoinActionSet.onDeviceDetached.AddListener(OnDeviceDetached);

        button.Enable(JoinActionSet.submit);
        joinText.alignment = TextAnchor.MiddleRight;
        new I2LocalizationTerm("JOIN").ApplyToText(joinText);
    }

    private void OnDeviceDetached()
    {
        if (JoinActionSet != null)
        {
            JoinActionSet.onDeviceDetached.RemoveListener(OnDeviceDetached);
        }

        button.Disable();
        joinText.alignment = TextAnchor.MiddleCenter;
        new I2LocalizationTerm("CONNECT").ApplyToText(joinText);

        if (Joined)
        {
            FadePortrait(portraitInactive, portraitActive);
            // Greys the slot's own Image to 0.5 on each channel when a joined player loses the
            // device.
            GetComponent<Image>().color = new Color(.5f, .5f, .5f);
            Joined = false;
            // onCancel may be unset when Awake calls this method before any Initialize.
            if (onCancel != null)
            {
                onCancel.Invoke(this);
            }
        }

    }

    private void OnSubmit()
    {

        // The first submit joins the slot; once it is joined, further submits are passed on
        // through onSubmit.
        if (!Joined)
        {

            FadePortrait(portraitActive, portraitInactive);
            button.Enable(JoinActionSet.cancel);
            new I2LocalizationTerm("CANCEL").ApplyToText(joinText);
            Joined = true;
            onJoined.Invoke(this);

        }
        else
        {
            onSubmit.Invoke(this);
        }
    }

    private void OnCancel()
    {
        if (Joined)
        {
            FadePortrait(portraitInactive, portraitActive);
            button.Enable(JoinActionSet.submit);
            new I2LocalizationTerm("JOIN").ApplyToText(joinText);
            Joined = false;

        }

        // Raised even when the slot was not joined; Update calls this only while joined.
        onCancel.Invoke(this);

    }


    private void FadePortrait(Image fade_in_image, Image fade_out_image)
    {
        // Stops any fade still running, so two routines never write the same alphas.
        if (portraitFadeRoutine != null)
        {
            StopCoroutine(portraitFadeRoutine);
        }

        portraitFadeRoutine = FadeRoutine(fade_in_image, fade_out_image);
        StartCoroutine(portraitFadeRoutine);
    }

    /// <summary>
    /// Alpha follows time, which grows by deltaTime / 0.5 and so reaches 1 after half a second;
    /// Mathf.Lerp clamps, so the alphas then stay at 1 and 0. At 0.25 s both images sit at 0.5
    /// alpha. Only alpha changes, and the RGB values read at the start are written back each frame.
    /// </summary>
    private IEnumerator FadeRoutine(Image fade_in_image, Image fade_out_image)
    {
        Color color_in = fade_in_image.color;
        Color color_out = fade_out_image.color;
        float duration = .5f;
        float time = 0;

        while (duration > 0)
        {
            color_out.a = Mathf.Lerp(1, 0, time);
            fade_out_image.color = color_out;

            color_in.a = Mathf.Lerp(0, 1, time);
            fade_in_image.color = color_in;

            time += Time.deltaTime / duration;
            yield return null;
        }

        portraitFadeRoutine = null;
    }



    /// <summary>
    /// UnityEvent carrying the slot that raised it, so one page handler can serve every slot.
    /// </summary>
    public class BattleJoinPlayerEvent : UnityEvent<BattleJoinPlayer>
    {


    }
}
