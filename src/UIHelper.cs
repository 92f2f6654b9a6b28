/*
 * Static layout helpers for Unity UI. They map a TextAnchor to a normalized point, anchor a
 * RectTransform there, measure text and child bounds, find the nearest Canvas and compute a
 * world-space rectangle.
 */
using UnityEngine;
using UnityEngine.UI;

public static class UIHelper
{
	/// <summary>
	/// Coordinates are normalized with (0,0) at the lower left and (1,1) at the upper right; for
	/// example, MiddleRight gives (1, 0.5). Any other value throws.
	/// </summary>
	public static Vector2 GetPivot (TextAnchor pivot)
	{
		switch (pivot) {
			case TextAnchor.UpperLeft:
				return new Vector2 (0f, 1f);
			case TextAnchor.UpperCenter:
				return new Vector2 (0.5f, 1f);
			case TextAnchor.UpperRight:
				return new Vector2 (1f, 1f);
			case TextAnchor.MiddleLeft:
				return new Vector2 (0f, 0.5f);
			case TextAnchor.MiddleCenter:
				return new Vector2 (0.5f, 0.5f);
			case TextAnchor.MiddleRight:
				return new Vector2 (1f, 0.5f);
			case TextAnchor.LowerLeft:
				return new Vector2 (0f, 0f);
			case TextAnchor.LowerCenter:
				return new Vector2 (0.5f, 0f);
			case TextAnchor.LowerRight:
				return new Vector2 (1f, 0f);
		}
		throw new System.ArgumentOutOfRangeException ("pivot");
	}
	
	/// <summary>
	/// Both anchors and the pivot get the same point, so anchoredPosition becomes the offset from
	/// that spot in the parent. The default offset of (0,0) places the rect exactly there.
	/// </summary>
	public static void Align (RectTransform transform, TextAnchor alignment, Vector2 offset = new Vector2 ())
	{
		Vector2 pivot = GetPivot (alignment);
		
		transform.anchorMin = pivot;
		transform.anchorMax = pivot;
		transform.pivot = pivot;
		transform.anchoredPosition = offset;
	}
	
	public static void AddVerticalLayoutElement (GameObject game_object)
	{
		LayoutElement layout_element = game_object.AddComponent<LayoutElement> ();
		// The current height becomes the minimum height, so a vertical layout group will not
		// shrink the element below it.
		layout_element.minHeight = (game_object.transform as RectTransform).sizeDelta.y;
	}

	public static float CalculateTextWidth (Text text)
	{
		// Adds each character's advance at the text's font size and style to a fixed 10-unit
		// margin. For example, three characters with advance 8 give 34.
		float width = 10f;
		CharacterInfo info;
		foreach (char c in text.text) {
			text.font.GetCharacterInfo (c, out info, text.fontSize, text.fontStyle);
			width += info.advance;
		}
		return width;
	}
	
	public static Rect CalculateBounds (RectTransform transform, bool recursive = false)
	{
		// A transform without children returns its own local rect. Otherwise the bounds start
		// inverted so that the first child sets every edge.
		if (transform.childCount == 0) {
			return transform.rect;
		}
			
		Rect bounds = new Rect ();
		bounds.xMin = float.MaxValue;
		bounds.xMax = float.MinValue;
		bounds.yMin = float.MaxValue;
		bounds.yMax = float.MinValue;
		for (int i = 0; i < transform.childCount; i++) {
			RectTransform child_transform = transform.GetChild (i) as RectTransform;
			if (child_transform != null) {
				Rect child_bounds;
				if (recursive) {
					child_bounds = CalculateBounds (child_transform, true);
				} else {
					child_bounds = child_transform.rect;
				}
				// Each child box puts its lower-left corner at the child's anchoredPosition and
				// scales its size by localScale. Only the size of a nested recursive result is
				// used, not its position.
				child_bounds = new Rect (child_transform.anchoredPosition.x, 
				                         child_transform.anchoredPosition.y, 
				                         child_bounds.size.x * child_transform.localScale.x, 
				                         child_bounds.size.y * child_transform.localScale.y);
				if (child_bounds.xMin < bounds.xMin) {
					bounds.xMin = child_bounds.xMin;
				}
				if (child_bounds.xMax > bounds.xMax) {
					bounds.xMax = child_bounds.xMax;
				}
				if (child_bounds.yMin < bounds.yMin) {
					bounds.yMin = child_bounds.yMin;
				}
				if (child_bounds.yMax > bounds.yMax) {
					bounds.yMax = child_bounds.yMax;
				}
			}
		}
		return bounds;
	}

	public static Canvas FindCanvas (Transform transform)
	{
		// Starts with the given transform itself, walks up its parents and returns the first
		// Canvas found, or null after passing the root.
		while (transform != null) {
			Canvas canvas = transform.GetComponent<Canvas> ();
			if (canvas != null) {
				return canvas;
			}
			transform = transform.parent;
		}
		return null;
	}

	public static Rect GetWorldRect (RectTransform rect_transform)
	{
		var corners = new Vector3 [4];
		var bottom_left = new Vector2 (float.MaxValue, float.MaxValue);
		var top_right = new Vector2 (float.MinValue, float.MinValue);

		// The corners are world positions. Taking the minimum and maximum on each axis gives an
		// axis-aligned box, even for a rotated rect.
		rect_transform.GetWorldCorners (corners);
		foreach (var corner in corners) {
			if (corner.x < bottom_left.x)
				bottom_left.x = corner.x;
			if (corner.y < bottom_left.y)
				bottom_left.y = corner.y;
			if (top_right.x < corner.x)
				top_right.x = corner.x;
			if (top_right.y < corner.y)
				top_right.y = corner.y;
		}
		return new Rect (bottom_left, new Vector2 (top_right.x - bottom_left.x, top_right.y - bottom_left.y));		
	}
}
