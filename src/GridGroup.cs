/*
 * Adds a combo box listing every TileType name to the field group. Picking a name while the
 * WorldSelector has a selection retypes that rectangle of Target, clears the old spawns and
 * generates again. Start runs after Awake, so the combo box exists before it is filled and
 * subscribed.
 */
using System;
using UnityEngine;

public class GridGroup : FieldGroup
{
    private UIComboBox comboBoxTileType;

    public TileGrid Target { get; set; }

    public WorldSelector Selection { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        comboBoxTileType = UIComponentFactory.Instance.InstantiateComboBox(transform);

        UIHelper.AddVerticalLayoutElement(comboBoxTileType.gameObject);
    }

    void Start()
    {
        Selection = FindObjectOfType<WorldSelector>();

        comboBoxTileType.Populate(typeof(TileType));
        comboBoxTileType.SelectionChanged += OnChangeTileType;
    }

    private void OnChangeTileType(string tile_type_name)
    {
        if (Selection.HasSelection)
        {
            TileType tile_type = (TileType)Enum.Parse(typeof(TileType), tile_type_name);

            // Change the tiles of the selection
            var rect = Selection.SelectionRect;
            // Corners are truncated to ints, and max is exclusive in SetTileType's loops: xMin 2
            // with xMax 5 changes columns 2, 3 and 4.
            Point min = new Point((int)rect.xMin, (int)rect.yMin);
            Point max = new Point((int)rect.xMax, (int)rect.yMax);

            Target.SetTileType(min, max, tile_type, true, true);
            Target.ClearGeneration(true);
            Target.Generate();
        }
    }
}
