using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A class representing a single slot on the Bomb UI bar.
/// </summary>
public class BombBarSlot : MonoBehaviour
{
    public Image slot;
    public Image fill;
    public Sprite defaultSlot;
    public Sprite defaultFill;
    public Sprite nitroSlot;
    public Sprite nitroFill;
    public Sprite detonatorSlot;
    public Sprite detonatorFill;

    public bool IsFilled
    {
        // Reflects the fill object's own active flag, not its parents' flags.
        get { return this.fill.gameObject.activeSelf; }
    }

	/// <summary>
	/// Sets whether we have enough bomb for this slot.
	/// This can be used to reset the value to false as well.
	/// </summary>
	/// <param name="is_filled">If set to <c>true</c> is full.</param>
    public void SetFilled(ItemType bomb_type, bool is_filled)
    {
        // The fill is toggled before the icons because SetBombIcons checks IsFilled.
        this.fill.gameObject.SetActive(is_filled);
        SetBombIcons(bomb_type);
    }

	/// <summary>
	/// Sets the bomb icons based on the type of bomb.
	/// </summary>
	/// <param name="bomb_type">Bomb type.</param>
    public void SetBombIcons(ItemType bomb_type)
    {
        // Empty slots keep their previous sprites.
        if (!IsFilled)
            return;

        switch (bomb_type)
        {
            case ItemType.BOMB_NITRO:
                this.slot.sprite = this.nitroSlot;
                this.fill.sprite = this.nitroFill;
                break;
            case ItemType.BOMB_DETONATOR:
                this.slot.sprite = this.detonatorSlot;
                this.fill.sprite = this.detonatorFill;
                break;
            // Any other item type uses the default sprites.
            default:
                this.slot.sprite = this.defaultSlot;
                this.fill.sprite = this.defaultFill;
                break;
        }
    }
}
