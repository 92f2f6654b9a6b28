/*
 * Shows a continue prompt while listeners are waiting. When the submit action is pressed, the
 * prompt invokes them once, clears them and hides itself. Listeners added during that invocation
 * are queued and re-added afterwards, which reactivates the prompt for the next press.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using InControl;

public class UIContinue : MonoBehaviour
{
	private UnityEvent continueEvent;
	private InControlUIInputModule uiInputModule;
	private System.Collections.Generic.Queue<UnityEngine.Events.UnityAction> listenerQueue;
	/// <summary>
	/// True only while continueEvent is invoking; AddListener checks it so callbacks added by a
	/// listener are not wiped by the RemoveAllListeners that follows.
	/// </summary>
	private bool isInvoking;
	
	void Update ()
	{
		if (continueEvent != null && InControlDeviceManager.DefaultActionSet.SubmitAction.WasPressed) {
			isInvoking = true;
			try {
				continueEvent.Invoke ();
				continueEvent.RemoveAllListeners ();
				gameObject.SetActive (false);
			} finally {
				isInvoking = false;
			}
			// This runs after SetActive(false), so a re-added listener turns the prompt back on.
			if (listenerQueue != null) {
				while (listenerQueue.Count > 0) {
					AddListener (listenerQueue.Dequeue ());
				}
				listenerQueue.Clear ();
				listenerQueue = null;
			}
		}
	}
	
	public void AddListener (UnityEngine.Events.UnityAction callback)
	{
		if (isInvoking) {
			if (listenerQueue == null) {
				listenerQueue = new System.Collections.Generic.Queue<UnityEngine.Events.UnityAction> ();
			}
			listenerQueue.Enqueue (callback);
		} else {
			if (uiInputModule == null) {
				uiInputModule = UnityEngine.EventSystems.EventSystem.current.GetComponent<InControlUIInputModule> ();
			}
			if (continueEvent == null)
				continueEvent = new UnityEvent ();
			
			continueEvent.AddListener (callback);
			gameObject.SetActive (true);
		}
	}
}
