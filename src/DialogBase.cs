/*
 * A base for dialogs that calls every registered listener with the dialog itself when the dialog
 * object is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public abstract class DialogBase : MonoBehaviour
{
	List<UnityAction<DialogBase>> ListenerTable;

	public void AddListener(UnityAction<DialogBase> listener)
	{
		if (ListenerTable == null)
			ListenerTable = new List<UnityAction<DialogBase>>();
		ListenerTable.Add(listener);
	}

	void OnDestroy()
	{
		if (ListenerTable == null)
			return;

		// Listeners run in the order they were added. The list is created lazily, so a dialog with
		// no listeners skips the loop.
		foreach (var Listener in ListenerTable)
			Listener(this);
	}
}
