/*
 * Runtime editor view for painting the floor grid of a set piece room. Activate(RoomSetPiece)
 * binds the room and builds one brush per floor tile type the default tileset provides. Selecting
 * a brush arms Update, which paints under the mouse while button 0 is held. Each paint or fill
 * also rewrites the room's main grid so water blocks movement and other floor frees it. Serialize
 * and Deserialize use the same JSON form as the set piece editor.
 */
using UnityEngine;
using UnityEngine.UI;
using Utility.Memory;
using Utility.Helpers;
using Utility.JSON;
/// <summary>
/// Editor to build the floor tiles of a set piece room
/// </summary>
public class SetPieceFloorEditor : EditorView
{
    public RectTransform brushContainer;
    public SetPieceFloorEditorBrush brushPrefab;

    public Button buttonReset;

    public Button buttonFill;

    public Button buttonBack;

    RoomSetPiece setPiece = null;
    TilesetResource tileset = null;
    SetPieceFloorEditorBrush brush = null;
    


    /// <summary>
    /// The prefab serves as a template and stays hidden; only its clones are shown.
    /// </summary>
    void OnEnable()
    {
        brushPrefab.gameObject.SetActive(false);
    }

    /// <summary>
    /// Floor types offered as brushes; a type the tileset has no prefab for gets no brush.
    /// </summary>
    TileType[] floorTileTypeTable = new TileType[]{
        TileType.FLOOR_TILE_1,
        TileType.FLOOR_TILE_2,
        TileType.FLOOR_TILE_3,
        TileType.FLOOR_TILE_4,
        TileType.FLOOR_TILE_5,
        TileType.FLOOR_TILE_WATER
    };

    /// <summary>
    /// Does nothing until a room is bound and a brush is selected. The mouse ray is cast up to 1000
    /// units and the hit is turned into a grid Point. After painting, the floor is refreshed over
    /// the 3 by 3 box around that point, which covers every cell SetFloorTile can change.
    /// </summary>
    void Update()
    {
        if(brush == null || setPiece == null)
            return;

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if(Physics.Raycast(ray, out hit, 1000.0f))
        {
            Point p = new Point(hit.point);
            if(EditorMouseInput.GetMouseButton(0))
            {
                SetFloorTile(setPiece.Room, brush.FloorTileType, p.x, p.y);

                setPiece.Room.FloorGrid.Update(p + new Point(-1,-1), p + new Point(1,1));
            }
        }
    }

    public void Activate(RoomSetPiece set_piece)
    {
        setPiece = set_piece;
        // Brushes are rebuilt only when the default tileset differs from the one used last.
        if(tileset != RuntimeEditorManager.Instance.EnvironmentTileset.defaultTileset)
        {
            Initialize(RuntimeEditorManager.Instance.EnvironmentTileset.defaultTileset);
        }

        // Deactivate removes these listeners. Calls must stay paired, because adding a listener
        // twice makes each click run the handler twice.
        buttonFill.onClick.AddListener(OnFill);
        buttonBack.onClick.AddListener(OnBack);
    }

    public override void Deactivate()
    {
        buttonFill.onClick.RemoveListener(OnFill);
        buttonBack.onClick.RemoveListener(OnBack);     
    }

    public override void Activate(Grid grid)
    {
        // The floor is painted on the set piece handed over by Activate(RoomSetPiece); the room
        // itself is drawn by the set piece editor underneath.
    }

    public override Level GetLevelInstance()
    {
        // This editor only edits the floor of a room.
        return null;
    }

    public override Room GetRoomInstance()
    {
        return setPiece != null ? setPiece.InstantiateRoom() : null;
    }

    public override string Serialize()
    {
        // Written in the same form as SetPieceEditor, so either editor opens the file.
        JSONSerializableBase<RoomTechnique> set_piece_base = new JSONSerializableBase<RoomTechnique>(setPiece);
        JSONWriter writer = new JSONWriter(false);
        writer.Serialize(set_piece_base);

        return writer.Text;
    }

    public override void Deserialize(string json)
    {
        JSONReader reader = new JSONReader();
        JSONSerializableBase<RoomTechnique> set_piece_base = reader.Deserialize<JSONSerializableBase<RoomTechnique>>(json);

        // Deactivate first so the button listeners are not added twice.
        Deactivate();
        Activate((RoomSetPiece)set_piece_base.Instance);
        // The loaded room gets the brushes' tileset, which painting needs to refresh the floor.
        setPiece.Room.Initialize(tileset);
    }

    /// <summary>
    /// Makes a brush for each floor type the tileset has a prefab for, names it after the type,
    /// wires its Selected event and places it under brushContainer. The current selection is
    /// cleared because the old brushes are gone.
    /// </summary>
    void Initialize(TilesetResource tileset)
    {
        this.tileset = tileset;

        // Brushes built from the previous tileset are removed before the new ones are made.
        foreach(Transform child in brushContainer)
        {
            if(child.gameObject != brushPrefab.gameObject && child.GetComponent<SetPieceFloorEditorBrush>() != null)
                GameObject.Destroy(child.gameObject);
        }
        brush = null;

        foreach(TileType tile_type in floorTileTypeTable)
        {
            var tile_model = tileset.Prefab.GetTilePrefab(tile_type);
            if(tile_model == null)
                continue;
            
            var brush = GameObject.Instantiate<SetPieceFloorEditorBrush>(brushPrefab);
            brush.Initialize(tile_type, tile_model);
            
            brush.transform.SetParent(transform, false);
            brush.gameObject.SetActive(true);
            brush.name = tile_type.ToString();

            brush.Selected.AddListener(OnBrushSelected);
            
            brush.transform.SetParent(brushContainer, false);
        }
    }

    /// <summary>
    /// Keeps a single selection: the previous brush is deselected before the new one is stored.
    /// </summary>
    void OnBrushSelected(SetPieceFloorEditorBrush brush_to_select)
    {
        if(brush != null)
        {
            brush.Deselect();
        }

        brush = brush_to_select;
    }

    /// <summary>
    /// Sets every floor cell to the brush type, then clears and regenerates the floor grid with the
    /// current tileset. Finally it rewrites the walkable main grid to match.
    /// </summary>
    void OnFill()
    {
        if(brush != null)
        {
            TileGrid floor_grid = setPiece.Room.FloorGrid;
            ArrayHelper.ReinitializeArray(floor_grid.TileTable, brush.FloorTileType);
            floor_grid.ClearGeneration(true);
            floor_grid.Initialize(tileset);
            floor_grid.Generate();

            updateWalkableFloor(setPiece.Room.MainGrid, floor_grid, brush.FloorTileType);

        }
    }

    void OnBack()
    {
        Container.PopActiveView();
        Deactivate();
    }

    /// <summary>
    /// Paints the cell at (x, y) and spreads into each of its eight neighbours whose earlier type
    /// sorts below the new type in TileType order. A neighbour of a higher type is never
    /// overwritten. The neighbourhood is read before any change, with [1,1] as the centre and the
    /// first index stepping x. Columns 0 and Width-1 are moved one column inward before writing.
    /// </summary>
    void SetFloorTile(Room room, TileType tile_type, int x, int y)
    {
        TileGrid grid = room.FloorGrid;

        TileType[,] before_area = grid.GetTileNeighborhood(x,y,1);

        // Fix for accidental selection of tiles outside scope        
        if(x == 0){ x = 1; }
        if(x == grid.Width-1){ x = grid.Width-2; }
        
        // Set the current selected tile
        grid.SetTileType(x,y, tile_type, false, false);
        if(before_area[0,0] < tile_type) grid.SetTileType(x-1,y-1, tile_type, false, false);
        if(before_area[0,1] < tile_type) grid.SetTileType(x-1,y, tile_type, false, false);
        if(before_area[0,2] < tile_type) grid.SetTileType(x-1,y+1, tile_type, false, false);
        if(before_area[1,0] < tile_type) grid.SetTileType(x,y-1, tile_type, false, false);
        if(before_area[1,2] < tile_type) grid.SetTileType(x,y+1, tile_type, false, false);
        if(before_area[2,0] < tile_type) grid.SetTileType(x+1,y-1, tile_type, false, false);
        if(before_area[2,1] < tile_type) grid.SetTileType(x+1,y, tile_type, false, false);
        if(before_area[2,2] < tile_type) grid.SetTileType(x+1,y+1, tile_type, false, false);
        
        updateWalkableFloor(room.MainGrid, room.FloorGrid, tile_type);
    }

    /// <summary>
    /// Syncs the main grid with the floor grid cell by cell, so both tables must be indexed alike.
    /// Painting water turns every non-wall cell over water into BLOCKED. Painting anything else
    /// turns BLOCKED cells not over water back into FLOOR, and FLOOR_BRIDGE cells not over a BRIDGE
    /// floor into FLOOR. The whole grid is scanned, not only the painted area, and indestructible
    /// tiles are then regenerated over it.
    /// </summary>
    void updateWalkableFloor(TileGrid grid, TileGrid floor, TileType current_tileType)
    {
        TileType[] grid_table = grid.TileTable;
        TileType[] floor_table = floor.TileTable;
        GridGenerator generator = new GridGenerator();

        const TileType water     = TileType.FLOOR_TILE_WATER;
        bool is_water_tile   = water == current_tileType;


        if(is_water_tile)
        {
            for(int i = 0; i < grid_table.Length; ++i)
            {
                if(floor_table[i] == water && grid_table[i] != TileType.WALL)
                {
                    grid_table[i] = TileType.BLOCKED;
                }
            }
        }
        else if(!is_water_tile)
        {
            for(int i = 0; i < grid_table.Length; ++i)
            {
                if(grid_table[i] == TileType.BLOCKED && floor_table[i] != water && grid_table[i] != TileType.WALL)
                    grid_table[i] = TileType.FLOOR;
                
                if(grid_table[i] == TileType.FLOOR_BRIDGE && floor_table[i] != TileType.BRIDGE)
                    grid_table[i] = TileType.FLOOR;
            }
        }

        generator.GenerateIndestructibleTiles(grid_table, grid.Width, grid.Height, grid.Padding);
    }
}
