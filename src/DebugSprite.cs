/*
 * Supplies one 1×1 white sprite, built lazily and shared by every debug renderer, and creates
 * SpriteRenderers that use it, tinted and laid flat.
 */
using UnityEngine;

public class DebugSprite
{
    private static Texture2D texture;
    private static Sprite sprite;

    public static Sprite SpriteInstance
    {
        get
        {
            if (DebugSprite.sprite == null)
            {
                Texture2D texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
                texture.SetPixels(new Color[] { Color.white });
                texture.Apply(false, true);

                // One pixel per unit and a centered pivot make the sprite exactly one world unit
                // square around its origin, so transform scale equals size in units.
                DebugSprite.sprite = Sprite.Create(texture, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f), 1);
            }

            return DebugSprite.sprite;
        }
    }

    public static SpriteRenderer InstantiateSpriteRenderer()
    {
        return InstantiateSpriteRenderer(Color.white);
    }

    public static SpriteRenderer InstantiateSpriteRenderer(Color color)
    {
        SpriteRenderer sprite_renderer = new GameObject().AddComponent<SpriteRenderer>();
        sprite_renderer.sprite = DebugSprite.SpriteInstance;
        sprite_renderer.color = color;
        // The 90° turn about X lays the sprite in the XZ plane.
        sprite_renderer.transform.rotation = Quaternion.AngleAxis(90, Vector3.right);

        return sprite_renderer;
    }
}
