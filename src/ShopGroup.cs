/*
 * Adds three combo boxes (left, middle and right) under the group header. Each lists the ItemType
 * names, starts on RANDOM and has its own change handler. SetTarget shows the group for a shop
 * storey and hides it for null.
 */
using UnityEngine;

public class ShopGroup : FieldGroup
{
    private UIComboBox cbxItemTypeLeft;
    private UIComboBox cbxItemTypeMiddle;
    private UIComboBox cbxItemTypeRight;

    protected override void Awake()
    {
        base.Awake();

        cbxItemTypeLeft = AddComponent(UIComponentType.ComboBox).GetComponent<UIComboBox>();
        cbxItemTypeLeft.Populate(typeof(ItemType));
        // Select runs before the handler is attached, so presetting RANDOM cannot reach
        // ItemTypeLeftChanged.
        cbxItemTypeLeft.Select(ItemType.RANDOM.ToString());
        cbxItemTypeLeft.SelectionChanged += ItemTypeLeftChanged;

        cbxItemTypeMiddle = AddComponent(UIComponentType.ComboBox).GetComponent<UIComboBox>();
        cbxItemTypeMiddle.Populate(typeof(ItemType));
        cbxItemTypeMiddle.Select(ItemType.RANDOM.ToString());
        cbxItemTypeMiddle.SelectionChanged += ItemTypeMiddleChanged;

        cbxItemTypeRight = AddComponent(UIComponentType.ComboBox).GetComponent<UIComboBox>();
        cbxItemTypeRight.Populate(typeof(ItemType));
        cbxItemTypeRight.Select(ItemType.RANDOM.ToString());
        cbxItemTypeRight.SelectionChanged += ItemTypeRightChanged;
    }

    private void ItemTypeLeftChanged(string item_name)
    {
    }

    private void ItemTypeMiddleChanged(string item_name)
    {
    }

    private void ItemTypeRightChanged(string item_name)
    {
    }

    public void SetTarget(ShopStorey target)
    {
        // The combo boxes are parented to this object by AddComponent, so deactivating it hides
        // them with the group.
        gameObject.SetActive(target != null);
    }
}
