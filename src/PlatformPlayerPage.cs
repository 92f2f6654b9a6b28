/*
 * Shows a page with a message and either Action and Continue buttons or a loading animation. The
 * button form stores two callbacks. The first click on either button removes both listeners and
 * runs that button's callback, and Action may then switch the page to the wait form when a wait
 * term was given.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utility.Localization;
using M4;
using Utility.Audio;

public class PlatformPlayerPage : DialogPage
{
    public Text message;
    public Text btnActionLabel;
    public Text btnContinueLabel;
    public LoadingUIAnimation loadingAnimation;

    public Button btnAction;
    public Button btnContinue;

    private GALNOTIA.Session.IUser player;
    private UnityAction actionCallback;
    private UnityAction continueCallback;
    private ILocalizationTerm actionWaitTerm;


    public override int Priority
    {
        get
        {
            return 3;
        }
    }

    public void Initialize(ILocalizationTerm message_term, UnityAction action_callback, UnityAction continue_callback, params object[] message_params)
    {
        this.actionCallback = action_callback;
        this.continueCallback = continue_callback;
        this.actionWaitTerm = null;

        // With params, a call with no extra arguments passes an empty array rather than null, so
        // the formatted path is used unless null is passed explicitly.
        if (message_params == null)
        {
            message_term.ApplyToText(message);
        }
        else
        {
            message_term.ApplyToTextFormatted(message, message_params);
        }

        loadingAnimation.gameObject.SetActive(false);

        btnAction.gameObject.SetActive(true);
        // Listeners are replaced on every Initialize and removed on a click.
        btnAction.onClick.RemoveListener(OnActionClick);
        btnAction.onClick.AddListener(OnActionClick);

        btnContinue.gameObject.SetActive(true);
        btnContinue.onClick.RemoveListener(OnContinueClick);
        btnContinue.onClick.AddListener(OnContinueClick);
    }

    public void Initialize(ILocalizationTerm message_term, ILocalizationTerm action_wait_term, UnityAction action_callback, UnityAction continue_callback, params object[] message_params)
    {
        // The wait term is set after this call because the called Initialize sets it to null.
        Initialize(message_term, action_callback, continue_callback, message_params);

        actionWaitTerm = action_wait_term;
    }

    /// <summary>
    /// Wait form: hides both buttons and shows the loading animation, leaving the stored callbacks
    /// as they were.
    /// </summary>
    public void Initialize(ILocalizationTerm wait_term)
    {
        wait_term.ApplyToText(message);

        btnAction.gameObject.SetActive(false);
        btnContinue.gameObject.SetActive(false);

        loadingAnimation.gameObject.SetActive(true);
    }

    public void Close()
    {
        NextPage(null);

        loadingAnimation.gameObject.SetActive(false);
    }

    void OnActionClick()
    {
        // Both buttons' listeners are removed before the callback runs, so repeated clicks cannot
        // run a callback twice until the page is initialized again.
        btnAction.onClick.RemoveAllListeners();
        btnContinue.onClick.RemoveAllListeners();

        actionCallback.Invoke();
        // Only the form with a wait term shows a waiting message after the action callback
        // returns.
        if (actionWaitTerm != null)
        {
            Initialize(actionWaitTerm);
        }
    }

    void OnContinueClick()
    {
        btnAction.onClick.RemoveAllListeners();
        btnContinue.onClick.RemoveAllListeners();

        continueCallback.Invoke();
    }
}
