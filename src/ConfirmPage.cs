/*
 * A confirmation page with a message and cancel and submit buttons. Either button records the
 * choice in Submit before calling NextPage(null), so the flag is already set when ConfirmDialog's
 * null-page branch reads it.
 */
using UnityEngine;
using Utility.Localization;
using UnityEngine.UI;

public class ConfirmPage : DialogPage
{
	public Text message;
	public Button btnCancel, btnSubmit;

	public bool Submit { get; private set; }
	public override int Priority { get { return 2; } }
	protected override void OnEnable()
	{
		base.OnEnable();
		
		btnCancel.onClick.AddListener(OnCancel);
		btnSubmit.onClick.AddListener(OnSubmit);
	}
	protected override void OnDisable()
	{
		base.OnDisable();
		btnCancel.onClick.RemoveListener(OnCancel);
		btnSubmit.onClick.RemoveListener(OnSubmit);
	}
	/// <summary>
	/// ConfirmDialog.NextPage calls this before passing the page to base.NextPage.
	/// </summary>
	public void Initialize(ILocalizationTerm message_term, ILocalizationTerm submit_term, ILocalizationTerm cancel_term)
	{
		message_term.ApplyToText(message);
		SetButtonText(btnCancel, submit_term);
		SetButtonText(btnSubmit, cancel_term);
	}
	private void OnCancel()
	{
		Submit = false;
		NextPage(null);
	}
	private void OnSubmit()
	{
		Submit = true;
		NextPage(null);
	}
}
