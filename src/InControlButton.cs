/*
 * Shows an on-screen prompt for an InControl PlayerAction and raises OnClick once that action is
 * pressed. Enable sets the button sprite and the optional localized label. It then either starts
 * listening at once or first plays a FadeIn animation and listens afterwards. Listening is a
 * coroutine that polls WasPressed each frame and ignores presses while the platform is paused; it
 * invokes OnClick once and then clears the listeners. If the action belongs to the default action
 * set, the sprite is refreshed whenever InControlDeviceManager reports a default-set update.
 * Disable hides the visuals, stops both coroutines and unsubscribes, and OnDisable calls it unless
 * disableOnDisable is cleared.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using InControl;

using Utility.Localization;

public class InControlButton : MonoBehaviour
{
    [SerializeField] Image button;
    [SerializeField] Text label;
    /// <summary>
    /// When true, click listening waits until a FadeIn clip on this object's
    /// SimpleAnimatorController has played.
    /// </summary>
    [SerializeField] bool isAnimated;

    [SerializeField] ScriptableLocalizationTermBase defaultLocalizationTerm;

    [System.NonSerialized] IEnumerator waitForClickRoutine;
    [System.NonSerialized] IEnumerator enableRoutine;
    /// <summary>
    /// Set by Enable; Awake checks it so that a button enabled before its first Awake is not hidden
    /// again.
    /// </summary>
    [System.NonSerialized] bool isEnabled;

    [System.NonSerialized] float buttonWidth;
    [System.NonSerialized] float buttonHeight;
    /// <summary>
    /// Set only when the action belongs to the default action set; non-null means this button is
    /// subscribed to OnDefaultActionSetUpdate.
    /// </summary>
    [System.NonSerialized] PlayerAction playerAction;

    [SerializeField] bool disableOnDisable = true;
    
    InControllButtonClick onClick;
    Animator buttonAnimator;

    public class InControllButtonClick : UnityEvent<InControlButton> { }

    /// <summary>
    /// Created on first access, so callers can add listeners before Enable and the getter never
    /// returns null.
    /// </summary>
    public InControllButtonClick OnClick
    {
        get
        {
            if(onClick == null)
            {
                onClick = new InControllButtonClick();
            }
            return onClick;
        }
    }

    /// <summary>
    /// Caches the button's rect size, then hides the button and label unless Enable has already
    /// run.
    /// </summary>
    void Awake()
    {
        buttonWidth = button.rectTransform.rect.width;
        buttonHeight = button.rectTransform.rect.height;

        if (isEnabled) return;

        button.gameObject.SetActive(false);

        if (label != null)
        {
            label.gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        if (disableOnDisable)
        {
            Disable();
        }
    }

    public void Enable(InControl.PlayerAction player_action, Utility.Localization.ILocalizationTerm label_term = null, 
                       UnityAction<InControlButton> on_click_listener = null)
    {
        // Sprite and label appear immediately even in animated mode; only the click listening
        // waits for the fade.
        SetButtonAndLabel(player_action, label_term);

        if (isAnimated) {
            enableRoutine = EnableRoutine(player_action, on_click_listener);
            StartCoroutine(enableRoutine);
        }
        else
        {
            AddOnClickListener(player_action, on_click_listener);
        }

        // Marked enabled right away, even while the fade coroutine is still running.
        isEnabled = true;
    }

    public void Disable ()
    {
        button.gameObject.SetActive (false);
        if (label != null) {
            label.gameObject.SetActive (false);
        }

        // Stopping the fade midway would leave the button's own Animator switched off by
        // EnableRoutine, so it is turned back on here.
        StopWaitForClickRoutine ();
        if (enableRoutine != null) {
            StopCoroutine (enableRoutine);
            enableRoutine = null;
            if (buttonAnimator != null)
                buttonAnimator.enabled = true;
        }
        RemoveAllListeners ();

        // Unsubscribes only when SetButtonAndLabel subscribed, which is exactly when playerAction
        // was set.
        if (playerAction != null) {
            InControlDeviceManager.OnDefaultActionSetUpdate.RemoveListener (OnUpdateButton);
        }

        playerAction = null;
        isEnabled = false;
    }

    /// <summary>
    /// Switches off the button's own Animator during the fade, plays FadeIn, waits for the clip's
    /// length, disables the controller and restores the Animator before listening. Without a
    /// controller, or with its animator off, listening starts at once.
    /// </summary>
    IEnumerator EnableRoutine(PlayerAction player_action = null, UnityAction<InControlButton> on_click_listener = null)
    {
        var animator_controller = GetComponent<SimpleAnimatorController>();
        
        if (animator_controller != null && animator_controller.animator.enabled)
        {
            if (buttonAnimator != null)
                buttonAnimator.enabled = false;

            animator_controller.Play ("FadeIn", 0, Mathf.NegativeInfinity);
            yield return new WaitForSeconds (animator_controller.CurrentAnimationClip.length);

            animator_controller.enabled = false;

            if (buttonAnimator != null)
                buttonAnimator.enabled = true;
        }

        AddOnClickListener(player_action, on_click_listener);
    }

    /// <summary>
    /// Does nothing unless both an action and a listener are given. It replaces earlier listeners
    /// so only the newest caller is notified, and it restarts the polling coroutine so that two
    /// never run at once.
    /// </summary>
    void AddOnClickListener(PlayerAction player_action = null, UnityAction<InControlButton> on_click_listener = null)
    {
        if (player_action != null && on_click_listener != null)
        {
            OnClick.RemoveAllListeners();
            OnClick.AddListener (on_click_listener);

            if (waitForClickRoutine != null)
                StopCoroutine(waitForClickRoutine);

            waitForClickRoutine = WaitForClickRoutine(player_action);
            StartCoroutine(waitForClickRoutine);
        }
    }

    IEnumerator WaitForClickRoutine(PlayerAction player_action)
    {
        // A press already registered in this frame is skipped by waiting one frame before polling
        // starts.
        if(player_action.WasPressed)
        {
            yield return null;
        }

        while(true)
        {
            if(player_action.WasPressed && !PauseManager.IsPlatformPaused)
            {
                OnClick.Invoke(this);
                // Listeners are removed one frame after the invoke and the loop ends, so each
                // listening run reports at most one click.
                yield return null;

                OnClick.RemoveAllListeners();
                break;
            }
            yield return null;
        }
    }

    void SetButtonAndLabel(PlayerAction player_action, ILocalizationTerm term = null)
    {
        InControlSpriteManager.SetupButton(player_action, button);

        // Only default-set actions are tracked for live sprite updates, such as when the device
        // manager's first device attaches or its last one detaches.
        if (player_action.Owner == InControlDeviceManager.DefaultActionSet)
        {
            playerAction = player_action;
            InControlDeviceManager.OnDefaultActionSetUpdate.AddListener (OnUpdateButton);
        }

        button.gameObject.SetActive(true);
        buttonAnimator = button.GetComponent<Animator>();

        // The label is optional; without one, only the button sprite is shown.
        if (label == null) return;

        label.gameObject.SetActive(true);

        // Without a term, the label keeps whatever text it already has.
        if (term != null) {
            term.ApplyToText (label);
        }
    }

    /// <summary>
    /// Refreshes the sprite for the tracked action; if Disable has already cleared it, the handler
    /// removes itself instead.
    /// </summary>
    void OnUpdateButton ()
    {
        if (playerAction == null) {
            InControlDeviceManager.OnDefaultActionSetUpdate.RemoveListener (OnUpdateButton);
            return;
        } else {
            InControlSpriteManager.SetupButton (playerAction, button);
        }
    }

    void Player_action_OnLastInputTypeChanged(BindingSourceType obj)
    {
        Debug.Log ("Binding Source changed to -> " + obj);
    }

    void StopWaitForClickRoutine ()
    {
        if (waitForClickRoutine != null) {
            StopCoroutine (waitForClickRoutine);
            waitForClickRoutine = null;
        }
    }

    void RemoveAllListeners ()
    {
        if (OnClick != null) {
            OnClick.RemoveAllListeners ();
        }
    }
}
