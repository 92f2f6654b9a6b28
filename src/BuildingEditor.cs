/*
 * Lets the user build a multi-storey building in the editor. A button opens a dialog to add a
 * storey, and the first storey's dialog also asks for the footprint width and height that every
 * later storey reuses. Each new storey gets a tile grid with a ring of walls and floor inside. It
 * becomes the current storey, is shown through the storey and shop field groups, and is
 * regenerated in the scene. A ground quad sized to the footprint sits below the storeys; it is
 * rebuilt on Activate and destroyed on Deactivate, while Serialize and Deserialize move the whole
 * storey list through JSON.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utility.JSON;
using Utility.Memory;

public class BuildingEditor : EditorView {
    public Tileset tileset;

    private Button btnAddStorey;
    private GridGroup storeyGroup;
    private ShopGroup shopGroup;
    /// <summary>
    /// Created on the first Add storey click; its count decides whether the dialog asks for width
    /// and height.
    /// </summary>
    private List<Storey> storeyTable;
    private Storey currentStorey;

    private GameObject baseQuad;
    /// <summary>
    /// Footprint in tiles, set only from the first storey's dialog or from the first loaded storey;
    /// GenerateStorey uses it for every storey.
    /// </summary>
    private int baseWidth;
    private int baseHeight;

    protected override void Awake() {
        base.Awake();

        VerticalLayoutGroup layoutGroup = GetComponent<VerticalLayoutGroup>();
        if(layoutGroup != null) {
            layoutGroup.childForceExpandWidth = true;
            layoutGroup.childForceExpandHeight = false;
        }
    }

    private void Start() {
        FieldGroup group = AddFieldGroup<FieldGroup>("building");
        this.btnAddStorey = group.AddComponent(UIComponentType.BuiltinButton).GetComponent<Button>();
        this.btnAddStorey.GetComponentInChildren<Text>().text = "Add storey";
        this.btnAddStorey.onClick.AddListener(OnAddStorey);

        this.storeyGroup = AddFieldGroup<StoreyGroup>("Storey");
        this.storeyGroup.Target = null;
        this.shopGroup = AddFieldGroup<ShopGroup>("Shop");
        this.shopGroup.SetTarget(null);
    }

    private void OnAddStorey() {
        if(this.storeyTable == null) {
            this.storeyTable = new List<Storey>();
        }

        // The dialog is a new window under the first Canvas found in the scene; confirming it
        // calls the overload that takes the dialog.
        UIWindow window = UIComponentFactory.Instance.InstantiateWindow(GameObject.FindObjectOfType<Canvas>().transform);
        FieldDialog dialog = window.gameObject.AddComponent<FieldDialog>();
        dialog.Initialize("Add new storey", "Add");
        dialog.AddListener(OnAddStorey);
        dialog.AddField<StoreyType>("type");
        if(this.storeyTable.Count == 0) {
            dialog.AddField<int>("width");
            dialog.AddField<int>("height");
        }
    }

    /// <summary>
    /// Runs when the dialog is confirmed and relies on storeyTable having been created by the
    /// button handler that opened it.
    /// </summary>
    private void OnAddStorey(FieldDialog dialog) {
        StoreyType type = dialog.GetFieldValue<StoreyType>("type");
        if(this.storeyTable.Count == 0) {
            this.baseWidth = dialog.GetFieldValue<int>("width");
            this.baseHeight = dialog.GetFieldValue<int>("height");
            UpdateBaseQuad();
        }
        
        this.SetCurrentStorey(GenerateStorey(type));
        this.storeyTable.Add(this.currentStorey);
    }

    private void UpdateBaseQuad() {
        if(this.baseQuad == null) {
            this.baseQuad = GameObject.CreatePrimitive(PrimitiveType.Quad);
            this.baseQuad.GetComponent<Renderer>().material = Resources.Load<Material>("Materials/MaterialGround");
        }
        // Centres the quad over tiles 0 to width-1, whose centres sit on integer coordinates:
        // width 4 gives 4/2 - 0.5 = 1.5, the middle of 0..3; width 5 gives integer 5/2 = 2, the
        // middle tile.
        float xPosOffset = (this.baseWidth % 2) == 0 ? (this.baseWidth / 2) - 0.5f : (this.baseWidth / 2);
        float yPosOffset = (this.baseHeight % 2) == 0 ? (this.baseHeight / 2) - 0.5f : (this.baseHeight / 2);
        
        this.baseQuad.transform.localScale = new Vector3(this.baseWidth, this.baseHeight, 1);
        // Rotating 90 degrees about x lays the quad flat on the xz plane, so its height maps to
        // world z; y of -1 puts it below the storeys.
        this.baseQuad.transform.localRotation = Quaternion.Euler(90, 0, 0);
        this.baseQuad.transform.position = new Vector3(xPosOffset, -1, yPosOffset);
    }

    private Storey GenerateStorey(StoreyType type) {
        // Create walls on width dimension
        TileType[] tileTypeTable = new TileType[this.baseWidth * this.baseHeight];
        // The table is row-major, indexed y * width + x, and offset is the start of the last row,
        // so this loop walls the first and last rows; width 4, height 3 walls indices 0-3 and
        // 8-11.
        int offset = this.baseWidth * (this.baseHeight - 1);
        for(int i = 0; i < this.baseWidth; i++) {
            tileTypeTable[i] = TileType.WALL;
            tileTypeTable[offset + i] = TileType.WALL;
        }
        // Create walls on height dimension
        offset = this.baseWidth - 1;
        // Steps through the first cell of each row from row 1 on, and adding width - 1 reaches
        // that row's last cell; width 4, height 3 gives i = 4 and 8, walling 4, 7, 8 and 11.
        for(int i = this.baseWidth; i < tileTypeTable.Length; i+=this.baseWidth) {
            tileTypeTable[i] = TileType.WALL;
            tileTypeTable[i + offset] = TileType.WALL;
        }
        // Create inner floor tiles
        for(int y = 1; y < this.baseHeight - 1; y++) {
            offset = y * this.baseWidth;
            for(int x = 1; x < this.baseWidth - 1; x++) {
                tileTypeTable[offset + x] = TileType.FLOOR;
            }
        }

        // Shop storeys get the ShopStorey subclass so SetCurrentStorey can hand them to the shop
        // group.
        switch(type) {
            case StoreyType.Shop:
                return new ShopStorey(tileTypeTable, this.baseWidth, this.baseHeight);
            default:
                return new Storey(tileTypeTable, this.baseWidth, this.baseHeight);
        }

    }

    private void SetCurrentStorey(Storey storey) {
        this.currentStorey = storey;
        this.storeyGroup.Target = storey.TileGrid;
        // Exact type comparison, so only a ShopStorey itself is given to the shop group; any other
        // storey clears it.
        if(this.currentStorey.GetType() == typeof(ShopStorey)) {
            this.shopGroup.SetTarget(this.currentStorey as ShopStorey);
        }
        else {
            this.shopGroup.SetTarget(null);
        }
        VisualizeCurrentStorey();
    }

    private void VisualizeCurrentStorey() {
        if(this.currentStorey != null) {
            // Clears the earlier generated tiles, then generates at the origin and instantiates
            // and initializes the storey in that order.
            this.currentStorey.TileGrid.ClearGeneration(true);
        }
        this.currentStorey.Generate(Vector3.zero, 0, false);
        this.currentStorey.Instantiate();
        this.currentStorey.Initialize();
    }

    public override Level GetLevelInstance() {
        throw new NotSupportedException();
    }

    public override Room GetRoomInstance() {
        throw new NotSupportedException();
    }

    /// <summary>
    /// The grid argument is not used; the quad is rebuilt because Deactivate destroys it, and the
    /// current storey is shown again.
    /// </summary>
    public override void Activate(Grid grid) {
        UpdateBaseQuad();
        if(this.currentStorey != null) {
            SetCurrentStorey(this.currentStorey);
        }
    }

    public override void Deactivate() {
        if(this.baseQuad != null) Destroy(this.baseQuad);
    }

    public override string Serialize() {
        StoreyedBuilding building = new StoreyedBuilding(this.storeyTable);
        JSONWriter writer = new JSONWriter(true);
        writer.Serialize(building);
        Debug.Log(writer.Text);
        return writer.Text;
    }

    public override void Deserialize(string json) {
        JSONReader reader = new JSONReader();
        StoreyedBuilding building = reader.Deserialize<StoreyedBuilding>(json);
        this.storeyTable = building.StoreyTable;
        // The footprint comes from the first storey, which is also the one shown after loading.
        Storey storey = this.storeyTable[0];
        this.baseWidth = storey.Width;
        this.baseHeight = storey.Height;

        UpdateBaseQuad();
        SetCurrentStorey(storeyTable[0]);
    }
}
