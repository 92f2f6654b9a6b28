/*
 * Runs a resizable UI dialog that shows one DialogPage at a time and keeps a stack of visited
 * pages for going back. Enabling runs from OnEnable, or from Start when no EventSystem exists yet.
 * It collapses the dialog and pushes the first page. NextPage hides the current page, then pushes
 * or pops. A coroutine animates the rect to the new page's preferred size, wires the page's events
 * and activates it. A null page means back, and popping the last page shrinks, deactivates and
 * closes the dialog. Enable calls made while the dialog is active are queued and replayed when it
 * closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Utility.Audio;

public class Dialog : UIBehaviour, ICancelHandler , ISelectHandler
{
	public bool setInitialPage = true;
	public bool setBreadCrumb = true;
	public bool isPauseDialog = false;

	[SerializeField] private UnityEvent onDialogClosed = null;
	public UnityEvent OnDialogClosed
	{
		// The event is created lazily, so listeners can be added even when the serialized field is
		// null.
		get
		{
			if (onDialogClosed == null)
			{
				onDialogClosed = new UnityEvent();
			}
			return onDialogClosed;
		}
	}

	public Transform titleObject;
	public Transform borderObject;
	public DialogPage initialPage;
	/// <summary>
	/// The top of the stack is the page on show. When setBreadCrumb is false, NextPage pops the
	/// current page instead of keeping it, so going back skips that page.
	/// </summary>
	protected Stack<DialogPage> breadCrumb;

	/// <summary>
	/// Holds a deferred Enable call. On construction it subscribes to OnDialogClosed. On close it
	/// re-enables the dialog with the stored page, size and crumbs, then unsubscribes. Dispose
	/// cancels it.
	/// </summary>
	private class EnableRequest
	{
		private Dialog dialog;
		public DialogPage initialPageOverride;
		public Vector2 size;
		public DialogPage[] breadCrumb;

		public EnableRequest( Dialog dialog , DialogPage initial_page_override , Vector2 size , params DialogPage[] bread_crumb )
		{
			this.dialog = dialog;
			initialPageOverride = initial_page_override;
			this.size = size;
			breadCrumb = bread_crumb;

			dialog.OnDialogClosed.AddListener( Execute );
		}

		public void Dispose()
		{
			dialog.OnDialogClosed.RemoveListener( Execute );
		}

		private void Execute()
		{
			dialog.Enable( initialPageOverride , size , breadCrumb );
			dialog.OnDialogClosed.RemoveListener( Execute );
		}
	}


	private RectTransform rectTransform;

	/// <summary>
	/// The dialog starts from this collapsed size and shrinks back to it. Resize treats a change
	/// from or to exactly this size as opening or closing, and animates the title at those points.
	/// </summary>
	private Vector2 initialVectorSize = new Vector2( 60 , 60 );

	private bool itHasConfirmDialog;
	private bool itIsTransitioningToNextPage;
	private DialogPage initialPageOverride;
	private Vector3 titleSize = new Vector3( 1 , 1 , 1 );

	private SimpleAnimatorController animator;
	private EnableRequest pendingEnableRequest;

	private bool enableOnStart;

	protected override void OnEnable()
	{
		base.OnEnable();

		// With no current EventSystem, NextPage could not clear the selection, so enabling is put
		// off until Start.
		if ( EventSystem.current == null )
		{
			enableOnStart = true;
		}
		else
		{
			Enable();
		}
	}

	protected override void Start()
	{
		base.Start();

		if ( enableOnStart )
		{
			Enable();
		}
	}

	private void Update()
	{
		if ( isPauseDialog )
		{
			if ( InControlDeviceManager.DefaultActionSet.CommandWasPressed )
			{
				PauseManager.Unpause( true );
			}
		}
	}

	private void Enable() {
		if ( titleObject != null)
		{
			// The title starts hidden at zero scale. Resize grows it when the dialog opens from
			// its collapsed size.
			titleObject.localScale = Vector3.zero;
			titleObject.gameObject.SetActive( false );
		}

		if ( borderObject != null )
		{
			borderObject.gameObject.SetActive( false );
		}

		
		itIsTransitioningToNextPage = false;
		if ( breadCrumb == null)
		{
			breadCrumb = new Stack<DialogPage>();
		}

		if ( rectTransform == null )
		{
			rectTransform = GetComponent<RectTransform>();
		}
		// Every enable starts collapsed, so the first page's resize plays as an opening animation.
		rectTransform.sizeDelta = initialVectorSize;

		// A queued override takes precedence over initialPage once. It is then cleared, so a later
		// plain re-enable uses initialPage again.
		if ( initialPageOverride != null)
		{
			NextPage( initialPageOverride );
			initialPageOverride = null;
		}
		else if ( setInitialPage )
		{
			NextPage( initialPage );
		}

		itHasConfirmDialog = false;

		animator = transform.GetComponent<SimpleAnimatorController>();
		if ( animator != null )
		{
			StartCoroutine( WaitForDialogExpansion( animator ));			
		}
		else
		{
			if ( initialPage != null )
			{
				initialPage.gameObject.SetActive( false );
			}
		}

		enableOnStart = false;
	}

	public void PlaySound( AudioTrigger audio )
	{
		AudioManager.Instance.Play( audio );
	}

	private System.Collections.IEnumerator WaitForDialogExpansion(SimpleAnimatorController animator)
	{
		yield return null;
		if ( animator != null )
		{
			animator.PlayUnscaled("Open" , 0 , 0);
			yield return new WaitForSeconds(animator.CurrentAnimationClip.length);
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		if ( EventSystem.current != null )
		{
			EventSystem.current.SetSelectedGameObject( null );
		}

		if ( breadCrumb == null )
		{
			return;
		}

		// Each page left on the stack is hidden and loses its listeners. A re-enabled dialog
		// therefore starts from an empty stack plus any crumbs that Enable pushes.
		while( breadCrumb.Count > 0 )
		{
			var page = breadCrumb.Pop();
			if ( page != null )
			{
				page.ClearSelectedGameObject();
				page.OnNextPage.RemoveAllListeners();
				page.OnConfirmDialog.RemoveAllListeners();
				page.gameObject.SetActive( false );
			}
		}

		breadCrumb.Clear();
		rectTransform.sizeDelta = initialVectorSize;
	}

	public void Enable(DialogPage initial_page_override, params DialogPage[] bread_crumb )
	{
		if ( rectTransform == null )
		{
			rectTransform = GetComponent<RectTransform>();
		}

		Enable( initial_page_override , rectTransform.sizeDelta , bread_crumb );
	}

	public void Enable(DialogPage initial_page_override, Vector2 size, params DialogPage[] bread_crumb)
	{
		
		// While the dialog is active, the request is stored and replayed when it closes. Only the
		// latest pending request survives.
		if ( gameObject.activeSelf )
		{
			if ( pendingEnableRequest != null )
			{
				Debug.Log("Overriding pending enable request with initial page override " + pendingEnableRequest.initialPageOverride );
				pendingEnableRequest.Dispose();
			}
			pendingEnableRequest = new EnableRequest( this , initial_page_override , size , bread_crumb );
		}
		else
		{
			initialPageOverride = initial_page_override;

			if ( rectTransform == null )
			{
				rectTransform = GetComponent<RectTransform>();
			}

			rectTransform.sizeDelta = size;

			// Crumbs are pushed in array order, and Enable() then pushes the override on top. With
			// crumbs (A, B) and override C, back goes from C to B, then to A, then closes.
			if ( bread_crumb != null)
			{
				if ( breadCrumb == null)
				{
					breadCrumb = new Stack<DialogPage>();
				}

				foreach( var bc in bread_crumb )
				{
					breadCrumb.Push( bc );
				}
			}

			gameObject.SetActive(true);

			// The dialog was enabled directly, so any queued request is dropped.
			if ( pendingEnableRequest != null )
			{
				pendingEnableRequest.Dispose();
				pendingEnableRequest = null;
			}
		}
	}

	protected virtual void NextPage(DialogPage next_page)
	{
		// Requests that arrive during a resize are ignored, which also swallows repeated cancel
		// presses mid-animation.
		if ( itIsTransitioningToNextPage)
		{
			return;
		}

		EventSystem.current.SetSelectedGameObject(null);

		if ( breadCrumb.Count > 0 )
		{
			DialogPage currentPage;
			// Peek keeps the current page for back navigation, while Pop discards it.
			if ( setBreadCrumb )
			{
				currentPage = breadCrumb.Peek();
			}
			else
			{
				currentPage = breadCrumb.Pop();
			}

			currentPage.OnNextPage.RemoveListener( NextPage );
			currentPage.OnConfirmDialog.RemoveListener( OnConfirmDialog );
			currentPage.gameObject.SetActive(false);
		}

		// With setBreadCrumb on, back pops the page just hidden and shows the one beneath it. For
		// example, [Main, Settings] becomes [Main] and Main reappears. If the stack is empty after
		// the pop, the dialog closes.
		if ( next_page == null)
		{
			DialogPage popped_page = null;

			AudioManager.Instance.Play( AudioTrigger.UI_CANCEL );

			if ( breadCrumb.Count > 0 )
			{
				popped_page = breadCrumb.Pop();
			}

			if ( popped_page != null )
			{
				popped_page.ClearSelectedGameObject();
			}

			if ( breadCrumb.Count == 0 )
			{
				Disable();
				return;
			}

			next_page = breadCrumb.Peek();
		}
		else
		{
			breadCrumb.Push( next_page );
		}

		StartCoroutine( NextPageRoutine( next_page ));

	}

	public void Disable()
	{

		// Coroutines cannot start on an inactive object, so a dialog that is already hidden is
		// left alone.
		if ( this.gameObject == null || !this.gameObject.activeInHierarchy )
		{
			return;
		}

		StartCoroutine( DisableRoutine(null) );
	}

	/// <summary>
	/// Shrinks to the collapsed size within 0.2 s, deactivates, fires the close event and then runs
	/// the callback. The dialog is deactivated before the event fires, so a queued EnableRequest
	/// sees it inactive and takes Enable's direct path.
	/// </summary>
	public System.Collections.IEnumerator DisableRoutine( System.Action run_method_after_resize = null )
	{
		if ( animator != null )
		{
			animator.animator.enabled = false;
		}

		yield return Resize( initialVectorSize , 0.2f );
		gameObject.SetActive(false);
		if ( onDialogClosed != null)
		{
			onDialogClosed.Invoke();
		}

		if ( run_method_after_resize != null )
		{
			run_method_after_resize.Invoke();
		}
	}

	private void OnConfirmDialog( ConfirmDialog confirm_dialog )
	{
		confirm_dialog.OnDialogClosed.AddListener( OnDonfirmDialogClosed );
		itHasConfirmDialog = true;
	}

	private void OnDonfirmDialogClosed()
	{
		itHasConfirmDialog = false;
	}

	public void OnCancel(BaseEventData eventData)
	{
		NextPage(null);
	}

	public void OnSelect(BaseEventData eventData)
	{
		
	}

	private System.Collections.IEnumerator NextPageRoutine( DialogPage next_page )
	{
		itIsTransitioningToNextPage = true;
		// When the page already matches the current size, the resize is skipped and the page shows
		// at once.
		if ( next_page.preferredDialogSize != rectTransform.sizeDelta )
		{
			yield return Resize( next_page.preferredDialogSize , next_page.dialogResizeDuration );
		}

		// Page listeners are attached only after the resize. The flag is cleared before Activate,
		// so navigation requested from the page is accepted again from then on.
		next_page.OnNextPage.AddListener( NextPage );
		next_page.OnConfirmDialog.AddListener( OnConfirmDialog );
		next_page.gameObject.SetActive(true);

		itIsTransitioningToNextPage = false;
		next_page.Activate();
	}


	/// <summary>
	/// The duration is the larger side change divided by the speed, capped at maximum_duration. For
	/// example, going from 60x60 to 904x904 with a 1 s page limit gives 844 / 512 ≈ 1.65 s, capped
	/// to 1 s. Unscaled time keeps the animation running while the game is paused.
	/// </summary>
	private System.Collections.IEnumerator Resize( Vector2 target_size , float maximum_duration = 0.5f , int pixels_per_second = 512 )
	{
		var from = rectTransform.sizeDelta;
		var to = target_size;
		var title_to = Vector3.zero;
		// When both sizes are equal the duration is 0 and none of the loops run.
		var duration = Mathf.Min( maximum_duration , Mathf.Max(Mathf.Abs(to.x-from.x),Mathf.Abs(to.y-from.y)) / pixels_per_second );
		var time = 0f;

		// When opening from collapsed, the title grows to full scale first. Then the border
		// appears and the rect grows, each step taking the full duration.
		if ( target_size != initialVectorSize && rectTransform.sizeDelta == initialVectorSize )
		{
			if ( borderObject != null )
			{
				borderObject.gameObject.SetActive( false );
			}

			if ( titleObject != null )
			{
				titleObject.gameObject.SetActive( true );
				while( time < duration )
				{
					yield return null;
					time += Time.unscaledDeltaTime;
					titleObject.localScale = Vector3.Lerp( Vector3.zero , titleSize , Easing.EaseInOut( time / duration ));
				}
			}
			
		}

		if ( borderObject != null )
		{
			borderObject.gameObject.SetActive( true );
		}

		time = 0f;
		
		while( time < duration )
		{
			yield return null;
			time += Time.unscaledDeltaTime;
			rectTransform.sizeDelta = Vector2.Lerp( from , to , Easing.EaseInOut( time / duration ));
		}

		// When closing to collapsed, the border hides after the rect has shrunk. Then the title
		// shrinks to zero and is deactivated.
		if ( target_size == initialVectorSize )
		{
			time = 0f;
			if ( borderObject != null )
			{
				borderObject.gameObject.SetActive( false );
			}
			if ( titleObject != null)
			{
				while( time < duration )
				{
					yield return null;
					time += Time.unscaledDeltaTime;
					titleObject.localScale = Vector3.Lerp( titleSize , title_to , Easing.EaseInOut( time / duration ));
				}
				titleObject.gameObject.SetActive( false );
			}
		}
	}

	private void OnBack(InControlButton sender)
	{
		sender.Disable();
		NextPage( null );
	}

	public void OnPause()
	{
		
	}

	public void OnUnpause()
	{
		// The shown page is hidden and unwired before the closing animation starts.
		if ( breadCrumb != null && breadCrumb.Count > 0 )
		{
			var page = breadCrumb.Peek();
			page.OnNextPage.RemoveListener( NextPage );
			page.OnConfirmDialog.RemoveListener( OnConfirmDialog );
			page.gameObject.SetActive( false );
		}
		Disable();
	}
}
