using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loads a sprite from Resources by path and shows it on the Image or SpriteRenderer of this
/// object. The sprite loaded before is released.
/// </summary>
public class SpriteLoader : MonoBehaviour
{
    public Image image;
    public SpriteRenderer spriteRenderer;

    public Sprite Sprite { get; private set; }

    public void Load(string path)
    {
        Sprite sprite = Resources.Load<Sprite>(path);

        if (sprite == null)
        {
            Debug.LogWarning("SpriteLoader could not load " + path);
            return;
        }

        if (Sprite != null && Sprite != sprite)
        {
            Resources.UnloadAsset(Sprite);
        }

        Sprite = sprite;

        if (image == null && spriteRenderer == null)
        {
            image = GetComponent<Image>();
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        if (image != null)
        {
            image.sprite = sprite;
        }

        if (spriteRenderer != null)
        {
            spriteRenderer.sprite = sprite;
        }
    }
}
