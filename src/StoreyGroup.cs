/*
 * Adds an 'Add Door' button below the tile type controls. With a selection, a click opens a dialog
 * with two boolean fields. Confirming places a door at the selection's minimum corner. The tile
 * there becomes a closed or open door according to the lock flag, and then the storey regenerates.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class StoreyGroup : GridGroup
{
    private Button btnAddDoor;

    public Storey Storey { get; set; }

    protected override void Awake()
    {
        base.Awake();

        btnAddDoor = AddComponent(UIComponentType.BuiltinButton).GetComponent<Button>();
        btnAddDoor.GetComponentInChildren<Text>().text = "Add Door";

        btnAddDoor.onClick.AddListener(OnAddDoor);
    }

    /// <summary>
    /// This method is called when 'Add Door' button is clicked
    /// </summary>
    private void OnAddDoor()
    {
        if (Selection.HasSelection)
        {
            UIWindow window = UIComponentFactory.Instance.InstantiateWindow(FindObjectOfType<Canvas>().transform);
            FieldDialog dialog = window.gameObject.AddComponent<FieldDialog>();

            dialog.Initialize("Add Door", "Add");
            dialog.AddListener(OnAddDoor);

            // These labels are the keys that GetFieldValue reads back in OnAddDoor(FieldDialog),
            // so the two must match exactly.
            dialog.AddField<bool>("Is locked");
            dialog.AddField<bool>("Is level exit");
        }
    }

    private void OnAddDoor(FieldDialog dialog)
    {
        bool is_locked = dialog.GetFieldValue<Boolean>("Is locked");
        bool is_level_exit = dialog.GetFieldValue<Boolean>("Is level exit");

        // Only the minimum corner is used, so a larger selection still gets a single door.
        Door door = new Door(Selection.Min, is_locked, is_level_exit);

        if (is_locked)
        {
            this.Storey.SetTileType(Selection.Min.x, Selection.Min.y, TileType.DOOR_CLOSED);
        }
        else
        {
            this.Storey.SetTileType(Selection.Min.x, Selection.Min.y, TileType.DOOR_OPEN);
        }

        this.Storey.AddDoor(door);

        // Recreate grid (we don't have to worry about wall replacers since doors are not allowed to be changed)
        this.Storey.Generate(Vector3.zero, 0, false);
    }
}
