using UnityEngine;

public class ColoredShadow : MonoBehaviour
{
	//color is selected in level manager "edit level menu" during creation and will be applied to all shadows
	public Color color;

	//sprite renderer of the shadow
	private SpriteRenderer shadowRenderer;

	//tileset color like soul, metal...
	private Color tilesetColor;


	private void Start ()
	{
		// Passing true includes inactive children, so a hidden shadow sprite is still found.
		SpriteRenderer[] spriteRenderers = GetComponentsInChildren<SpriteRenderer>(true);

		color = LevelManager.Instance.Tileset.shadowColor;

		tilesetColor = color;

		foreach (SpriteRenderer spriteRenderer in spriteRenderers)
		{
			//find corresponding sprite renderer and set color
			if (spriteRenderer.gameObject.name.ToLower().Contains("shadow") || (spriteRenderer.sprite != null && spriteRenderer.sprite.name.ToLower().Contains("shadow")))
			{
				shadowRenderer = spriteRenderer;
				shadowRenderer.color = color;
				GameManager.Instance.GameEvent.AddListener(UpdateShadowColor);

				break;
			}
		}

		// With no shadow renderer the component disables itself and stops its per-frame updates.
		enabled = shadowRenderer != null;
	}

	private void OnDestroy ()
	{
		GameManager.Instance.GameEvent.RemoveListener(UpdateShadowColor);
	}

	//change the shadow color after a new tileset/level is active
	private void UpdateShadowColor (GameEventType event_type, GameEventMessage msg)
	{
		if (event_type == GameEventType.UPDATE_SHADOW_COLOR)
		{
			color = LevelManager.Instance.Tileset.shadowColor;

			tilesetColor = color;

			// Requires Start to have found a shadow renderer.
			shadowRenderer.color = color;
		}
	}
}
