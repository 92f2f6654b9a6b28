/*
 * A closable window; Start wires the close button, which removes its own listeners and destroys
 * the whole window object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent (typeof(RectTransform))]
public class UIWindow : UnityEngine.EventSystems.UIBehaviour
{
	public Text title;
	public Button closeButton;
	public RectTransform contentContainer;
	
	protected override void Start ()
	{
		base.Start ();
		closeButton.onClick.AddListener (Close);
	}
	
	public void Close ()
	{
		//Clean up handler
		closeButton.onClick.RemoveAllListeners ();
		Destroy (gameObject);
	}
}
