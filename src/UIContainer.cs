/*
 * Sizes a scroll view at startup. Awake sorts the child scrollbars by direction into one vertical
 * and one horizontal slot. Start then optionally stretches the view to the screen width or height
 * and makes each found scrollbar span the matching side. If several scrollbars share an axis, the
 * last one returned by GetComponentsInChildren wins.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class UIContainer : MonoBehaviour
{
	public bool stretchHorizontal;
	public bool stretchVertical;
	
	private Scrollbar scrollbarVertical;
	private Scrollbar scrollbarHorizontal;
	
	private void Awake ()
	{
		var array = GetComponentsInChildren<Scrollbar>();
		for (int i = 0; i < array.Length; i++) {
			var sb = array [i];
			switch (sb.direction) {
				case Scrollbar.Direction.BottomToTop:
				case Scrollbar.Direction.TopToBottom:
					scrollbarVertical = sb;
					break;
				case Scrollbar.Direction.LeftToRight:
				case Scrollbar.Direction.RightToLeft:
					scrollbarHorizontal = sb;
					break;
			}
		}
	}
	
	private void Start ()
	{
		RectTransform rctTransform = GetComponent<RectTransform> ();
		Vector2 size_delta = rctTransform.sizeDelta;
		if (stretchHorizontal) {
			// Screen sizes are in pixels, and sizeDelta equals the rect's size only when its
			// anchors coincide.
			size_delta.x = Screen.width;
		}
		if (stretchVertical) {
			size_delta.y = Screen.height;
		}
		rctTransform.sizeDelta = size_delta;
		
		InitializeScrollbar (scrollbarVertical, size_delta);
		InitializeScrollbar (scrollbarHorizontal, size_delta);
	}
	
	private void Update ()
	{
	}
	
	/// <summary>
	/// A null scrollbar is skipped, so a view with only one scrollbar still works. Vertical bars
	/// take the view's height and horizontal bars its width, and every bar gets a top-left pivot.
	/// </summary>
	private void InitializeScrollbar (Scrollbar scrollbar, Vector2 size_delta)
	{
		if (scrollbar != null) {
			RectTransform scrollbarRct = scrollbar.GetComponent<RectTransform> ();
			Vector2 scrollbarRctSizeDelta = scrollbarRct.sizeDelta;
			Vector2 scrollbarRctPosition = new Vector2 (0, 0);
			switch (scrollbar.direction) {
				case Scrollbar.Direction.BottomToTop:
					scrollbarRctSizeDelta.y = size_delta.y;
					scrollbarRctPosition.y = 1f;
					break;
				case Scrollbar.Direction.TopToBottom:
					scrollbarRctSizeDelta.y = size_delta.y;
					scrollbarRctPosition.y = 1f;
					break;
				case Scrollbar.Direction.LeftToRight:
					scrollbarRctSizeDelta.x = size_delta.x;
					break;
				case Scrollbar.Direction.RightToLeft:
					scrollbarRctSizeDelta.x = size_delta.x;
					break;
			}
			scrollbarRct.sizeDelta = scrollbarRctSizeDelta;
			scrollbarRct.pivot = new Vector2 (0, 1);
		}
	}
}
