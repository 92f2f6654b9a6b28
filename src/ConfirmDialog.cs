/*
 * Shows a confirmation page with a message and button texts given by the caller, and fires
 * OnSubmit only when the player confirms. Enable stores the terms, creates a fresh OnSubmit and
 * activates the dialog. NextPage hands the terms to the ConfirmPage as it opens, and on leaving
 * with no next page it checks that page's Submit flag. If the game is paused when Enable runs, the
 * dialog registers as pausable and calls Disable on unpause.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Utility.Localization;

public class ConfirmDialog : Dialog, IPausable
{
	private GameObject selected;
	private ILocalizationTerm messageTerm, cancelTerm, submitTerm;
	private bool itIsEnabled;
	
	public UnityEvent OnSubmit { get; private set; }
	protected override void Awake()
	{
		base.Awake();
		initialPage.gameObject.SetActive(false);
		
		if (!itIsEnabled)
			gameObject.SetActive(false);
	}
	protected override void OnDisable()
	{
		base.OnDisable();
		EventSystem.current.SetSelectedGameObject(selected);
		itIsEnabled = false;
		
		PauseManager.UnregisterPausable(this);
	}
	public void Enable(UIBehaviour owner, ILocalizationTerm message_term, ILocalizationTerm submit_term, ILocalizationTerm cancel_term)
	{
		messageTerm = message_term;
		cancelTerm = submit_term;
		submitTerm = cancel_term;
		// Set before SetActive so that Awake, which runs on the first activation, sees true and
		// does not hide the dialog again.
		itIsEnabled = true;
		
		// Replaced on every call, so listeners added before Enable are lost; subscribe after it.
		OnSubmit = new UnityEvent();
		
		gameObject.SetActive(true);
		
		if (PauseManager.IsPaused)
			PauseManager.RegisterPausable(this);
	}
	protected override void NextPage(DialogPage next_page)
	{
		if (next_page == null)
		{
			ConfirmPage confirm_page = breadCrumb.Peek() as ConfirmPage;
			if (confirm_page != null && confirm_page.Submit)
			{
				OnSubmit.Invoke();
				OnSubmit.RemoveAllListeners();
			}
		}
		else
		{
			ConfirmPage confirm_page = next_page as ConfirmPage;
			if (confirm_page == null)
				return;
			
			confirm_page.Initialize(messageTerm, submitTerm, cancelTerm);
		}

		base.NextPage(next_page);
	}
	public void OnUnpause()
	{
		Disable();
	}
}
