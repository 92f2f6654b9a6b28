/*
 * Opens a shared confirmation dialog when its Button is clicked, and runs the callback given to
 * Initialize if the user submits. When the dialog closes, it clears the dialog's listeners and
 * gives focus back to whatever was selected before the click.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utility.Localization;

[RequireComponent(typeof(Button))]
public class ConfirmDialogButton : UIBehaviour
{
    public ConfirmDialog confirmDialog;
    
    public ScriptableLocalizationTermBase messageTerm;

    public ScriptableLocalizationTermBase submitTerm;

    public ScriptableLocalizationTermBase cancelTerm;
    
    DialogPage owner;

    UnityAction onConfirmedCallback;

    Button button;

    GameObject onDialogClosedReselect;

    protected override void OnEnable()
    {
        base.OnEnable();
        
        if (button == null)
        {
            button = GetComponent<Button>();
        }

        // The listener is added on every enable and removed on every disable, so the button holds
        // at most one OnClick listener.
        button.onClick.AddListener(OnClick);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        
        button.onClick.RemoveListener(OnClick);
    }

    /// <summary>
    /// Call this before the first click, otherwise the dialog opens with no owner and OnSubmit has
    /// nothing to invoke.
    /// </summary>
    public void Initialize(DialogPage owner, UnityAction on_confirmed_callback)
    {
        this.owner = owner;
        onConfirmedCallback = on_confirmed_callback;
    }

    void OnClick()
    {
        onDialogClosedReselect = EventSystem.current.currentSelectedGameObject;

        confirmDialog.Enable(owner, messageTerm, submitTerm, cancelTerm);
        // The listeners are added on each click and removed in OnDialogClosed. RemoveAllListeners
        // there also drops any listeners other code has put on these events.
        confirmDialog.OnSubmit.AddListener(OnSubmit);
        confirmDialog.OnDialogClosed.AddListener(OnDialogClosed);
    }
    
    void OnSubmit()
    {
        if (onConfirmedCallback != null)
        {
            onConfirmedCallback.Invoke();
        }
    }

    void OnDialogClosed()
    {
        confirmDialog.OnDialogClosed.RemoveAllListeners();
        confirmDialog.OnSubmit.RemoveAllListeners();

        // Focus is restored only if the saved object still exists and is active in the hierarchy.
        if (onDialogClosedReselect != null && onDialogClosedReselect.activeInHierarchy)
        {
            StartCoroutine(SetSelected(onDialogClosedReselect));
        }
    }

    IEnumerator SetSelected(GameObject go)
    {
        // Waiting to the end of the frame, plus one more frame if the EventSystem is
        // mid-selection, keeps this selection from clashing with the one made while the dialog
        // closes.
        yield return new WaitForEndOfFrame();

        // Wait until no other object is selected (if at all...)
        if (EventSystem.current.alreadySelecting)
        {
            yield return null;
        }

        EventSystem.current.SetSelectedGameObject(go);
    }
}
