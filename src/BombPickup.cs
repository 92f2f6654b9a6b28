/*
 * A pickup variant that draws a bomb sprite plus a separate fuse overlay. It ties the base class's
 * main sprite to the bomb renderer and picks the fuse sprite from the item's fuse type each time
 * an item is assigned.
 */
using UnityEngine;

public class BombPickup : Pickup
{
    public SpriteRenderer bombSpriteRenderer;
    public SpriteRenderer fuseSpriteRenderer;
    public Sprite[] fuses;

    protected override void Awake()
    {
        // This is set before base.Awake because the base only searches children for a
        // SpriteRenderer when this field is still null.
        spriteRenderer = bombSpriteRenderer;
        base.Awake();
    }

    public override void SetItem(Item item, int amount, GameObject creator, bool enable_collision = false)
    {
        base.SetItem(item, amount, creator, enable_collision);
        // Runs after the base call, so the main icon is already in place when the fuse is chosen.
        SetFuse(item);
    }

    private void SetFuse(Item item)
    {
        Bombs bombs = item as Bombs;

        // The fuse overlay shows only for Bombs items. Any other item hides it, and the switch
        // below is skipped.
        fuseSpriteRenderer.enabled = bombs != null;

        if (fuseSpriteRenderer.enabled == true)
        {
            switch (bombs.Fuse)
            {
                // Fuse types not listed keep the renderer enabled but with no sprite, so nothing
                // is drawn.
                default:
                    fuseSpriteRenderer.sprite = null;
                    break;

                case FuseType.DETONATOR:
                    fuseSpriteRenderer.sprite = fuses[3];
                    break;

                case FuseType.TIMER:
                    fuseSpriteRenderer.sprite = fuses[4];
                    break;
            }
        }
    }
}
