/*
 * Serves as the base for a page shown inside a Dialog. A page raises OnNextPage to ask its dialog
 * to navigate, where null means back. The dialog calls Activate once the page is visible. Activate
 * picks a selection, shows the shared Back and Select buttons and asks FocusManager for focus.
 * While the page wants focus, Update keeps requesting it and records which selected object lies on
 * the page. OnDisable releases focus, stops coroutines, clears listeners and hides the shared
 * buttons.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using Utility.Localization;

public abstract class DialogPage : UIBehaviour , IFocusTarget {

	public class NextPageEvent : UnityEvent<DialogPage> {}
	private NextPageEvent onNextPage;
	public NextPageEvent OnNextPage
	{
		get
		{
			if ( onNextPage == null )
			{
				onNextPage = new NextPageEvent();
			}
			return onNextPage;
		}
	}

	private bool itWantsFocus;
	private bool itHasFocus;

	public class ConfirmDialogEvent : UnityEvent<ConfirmDialog> {}
	private ConfirmDialogEvent onConfirmDialog;
	public ConfirmDialogEvent OnConfirmDialog
	{
		get
		{
			if ( onConfirmDialog == null )
			{
				onConfirmDialog = new ConfirmDialogEvent();
			}
			return onConfirmDialog;
		}
	}

	public virtual int Priority
	{
		get { return 1; }
	}

	public Button backButton;
	public ConfirmDialog confirmDialog;

	public Vector2 preferredDialogSize = new Vector2( 904 , 904 );
	public float dialogResizeDuration = 1f;
	public GameObject firstSelected;

	/// <summary>
	/// Holds the last object selected on this page, kept across focus loss so that SetFirstSelected
	/// restores it instead of firstSelected. The Dialog clears it when the page is popped.
	/// </summary>
	public GameObject SelectedGameObject { get; protected set; }

	private GameObject onConfirmReselect;

	public bool toggleBackButton = true;
	public bool toggleSelectButton = true;

	protected override void OnEnable() {
		base.OnEnable();

		if ( backButton != null)
		{
			backButton.onClick.AddListener( OnBack );
		}
	}

	protected override void OnDisable()
	{
		itWantsFocus = false;
		// Clearing itWantsFocus stops Update from requesting focus again after a re-enable, until
		// Activate runs.
		FocusManager.Instance.ReleaseFocus( this );

		base.OnDisable();
		StopAllCoroutines();

		if ( backButton != null )
		{
			backButton.onClick.RemoveAllListeners();
		}

		// This drops the Dialog's subscription, which the dialog adds again on each transition to
		// this page.
		if ( onNextPage != null)
		{
			onNextPage.RemoveAllListeners();
		}

		DisableBackAndSelectButtons();
	}

	protected virtual void Update()
	{
		if ( itWantsFocus )
		{
			FocusManager.Instance.RequestFocus( this );
		}

		// This runs every frame, so a selection that leaves the page makes a focused page call
		// RegainFocus.
		OnSelect( EventSystem.current.currentSelectedGameObject );
	}

	public virtual void Activate()
	{
		// If no earlier selection exists and firstSelected fails, the first qualifying direct
		// child is used, checked in hierarchy order.
		if ( !SetFirstSelected( firstSelected ))
		{
			for( int i = 0 ; i < transform.childCount; i++ )
			{
				if ( SetFirstSelected( transform.GetChild( i ).gameObject ))
				{
					break;
				}
			}
		}

		if ( toggleBackButton )
		{
			PersistentUI.Instance.buttonBack.Enable( InControlDeviceManager.DefaultActionSet.CancelAction , new I2LocalizationTerm("BACK") , OnBack );
		}

		if ( toggleSelectButton )
		{
			PersistentUI.Instance.buttonSelect.Enable( InControlDeviceManager.DefaultActionSet.SubmitAction , new I2LocalizationTerm("SELECT") , null );
		}

		itWantsFocus = true;
		FocusManager.Instance.RequestFocus( this );
	}

	public void NextPage( DialogPage next_page )
	{
		if ( onNextPage != null)
		{
			onNextPage.Invoke( next_page );
		}
	}

	protected void SetButtonText( Button button , ILocalizationTerm term )
	{
		var text = button.GetComponentInChildren<Text>( true );
		if ( text == null )
		{
			return;
		}

		term.ApplyToText( text );
	}

	protected void Confirm( UnityAction on_submit_action , string message_term , string submit_term , string cancel_term = "CANCEL" )
	{
		Confirm( on_submit_action , new I2LocalizationTerm( message_term ) , new I2LocalizationTerm( submit_term ) , new I2LocalizationTerm( cancel_term ));
	}

	protected void Confirm( UnityAction on_submit_action , ILocalizationTerm message_term , ILocalizationTerm submit_term , ILocalizationTerm cancel_term )
	{
		confirmDialog.Enable(this , message_term , submit_term , cancel_term );
		confirmDialog.OnSubmit.AddListener( on_submit_action );
	}

	public void ClearSelectedGameObject()
	{
		SelectedGameObject = null;
	}

	private bool SetFirstSelected( GameObject go )
	{
		// An earlier selection takes precedence over go, so a page the user returns to keeps its
		// old selection.
		if ( SelectedGameObject != null )
		{
			FocusManager.Instance.RequestFocus( this );
			return true;
		}

		if ( go != null )
		{
			var selectable = go.GetComponent<Selectable>();
			// Only interactable, enabled Selectables whose own active flag is set qualify. Parent
			// activity is not checked.
			if ( selectable != null &&
				 selectable.interactable &&
				 selectable.enabled &&
				 selectable.gameObject.activeSelf
				)
			{
				SelectedGameObject = go;
				FocusManager.Instance.RequestFocus( this );
				return true;
			}
		}

		return false;
	}

	private void OnBack()
	{
		OnBack( null );
	}

	/// <summary>
	/// The shared buttons are hidden before asking the dialog to go back, which pops this page.
	/// </summary>
	protected virtual void OnBack(InControlButton sender = null)
	{
		DisableBackAndSelectButtons();
		NextPage(null);
	}

	public virtual void OnFocus()
	{
		if ( toggleBackButton )
		{
			PersistentUI.Instance.buttonBack.Enable( InControlDeviceManager.DefaultActionSet.CancelAction , new I2LocalizationTerm("BACK") , OnBack );
		}

		if ( toggleSelectButton )
		{
			PersistentUI.Instance.buttonSelect.Enable( InControlDeviceManager.DefaultActionSet.SubmitAction , new I2LocalizationTerm("SELECT") , null );
		}

		itHasFocus = true;
	}

	public void OnFocusLost()
	{
		DisableBackAndSelectButtons();
		itHasFocus = false;
	}

	private void DisableBackAndSelectButtons()
	{
		PersistentUI.Instance.buttonBack.Disable();
		PersistentUI.Instance.buttonSelect.Disable();
	}

	public void OnSelect(GameObject selected_object)
	{
		if ( selected_object != SelectedGameObject )
		{
			// A selection outside the page's hierarchy, or no selection at all, leaves the
			// remembered object unchanged. A focused page asks FocusManager to restore focus
			// instead.
			if ( selected_object != null && SelectedObjectIsOnPage( selected_object.transform ))
			{
				SelectedGameObject = selected_object;
			}
			else
			{
				if ( itHasFocus )
				{
					FocusManager.Instance.RegainFocus( this );
				}
			}
		}
	}

	/// <summary>
	/// Walks up the parent chain until it finds this page. For Button under Panel under Page, it
	/// checks Button, then Panel, then Page, and returns true. A root transform, the page included,
	/// returns false.
	/// </summary>
	private bool SelectedObjectIsOnPage( Transform child )
	{
		if ( child.parent == null )
		{
			return false;
		}

		var page = child.GetComponent<DialogPage>();
		if ( page == this )
		{
			return true;
		}

		return SelectedObjectIsOnPage( child.parent);
	}
}
