/*
 * Keeps a button's child text the same colour as the button's target graphic by copying the
 * graphic's canvas renderer colour onto the text's renderer, once in Start and again on each later
 * enable.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode, RequireComponent(typeof(Button))]
public class ButtonTintText : MonoBehaviour
{
	private CanvasRenderer targetGraphicCanvasRenderer;
	private CanvasRenderer textCanvasRenderer;

	private void Start()
	{
		Button component = base.GetComponent<Button>();
		Text componentInChildren = base.GetComponentInChildren<Text>();
		// Without a button, a target graphic or a child Text there is nothing to copy, so the
		// component turns itself off.
		if (component == null || component.targetGraphic == null || componentInChildren == null)
		{
			base.enabled = false;
		}
		else
		{
			this.targetGraphicCanvasRenderer = component.targetGraphic.GetComponent<CanvasRenderer>();
			this.textCanvasRenderer = componentInChildren.GetComponent<CanvasRenderer>();
			this.textCanvasRenderer.SetColor(this.targetGraphicCanvasRenderer.GetColor());
		}
	}

	private void OnEnable()
	{
		// On the first enable Start has not run yet, so both renderers are still null and the copy
		// is skipped until Start does it.
		if (this.targetGraphicCanvasRenderer != null && this.textCanvasRenderer != null)
		{
			this.textCanvasRenderer.SetColor(this.targetGraphicCanvasRenderer.GetColor());
		}
	}

	private void Update()
	{
	}
}
