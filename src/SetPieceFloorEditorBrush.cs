/*
 * UI button for one floor tile type, showing either a sprite cut from the tile's mesh texture or
 * the type's name. Select and Deselect swap the button's listener and background colour, and the
 * Selected event reports the chosen brush to the floor editor.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetPieceFloorEditorBrush : MonoBehaviour
{
    public Image background;

    public Image preview;

    public Text label;

    public Button buttonSelect;

    /// <summary>
    /// Background colour captured at Initialize, restored by Deselect.
    /// </summary>
    Color unselectedColor;

    public Color selectedColor = Color.green;

    public SetPieceFloorEditorBrushEvent Selected { get; private set; }

    public TileType FloorTileType { get; private set; }

    public class SetPieceFloorEditorBrushEvent : UnityEngine.Events.UnityEvent<SetPieceFloorEditorBrush> {}

    public void Initialize(TileType floor_tile_type, GameObject floor_tile_prefab)
    {
        FloorTileType = floor_tile_type;

        // On a second Initialize the existing event is reused with its old listeners removed.
        if(Selected == null)
            Selected = new SetPieceFloorEditorBrushEvent();
        else
            Selected.RemoveAllListeners();
            
        unselectedColor = background.color;

        buttonSelect.onClick.AddListener(Select);

        Sprite tile_sprite;
        if(TryCreateSpriteFromMesh(floor_tile_prefab, out tile_sprite))
        {
            preview.enabled = true;
            preview.sprite = tile_sprite;
            preview.color = Color.white;
            label.enabled = false;
        }
        else
        {
            preview.enabled = false;
            label.enabled = true;
            label.text = floor_tile_type.ToString();
        }
    }

    /// <summary>
    /// Deselect this instance.
    /// </summary>
    public void Deselect()
    {
        buttonSelect.onClick.AddListener(Select);
        background.color = unselectedColor;
    }

    /// <summary>
    /// Select this instance.
    /// </summary>
    void Select()
    {
        // Removing the listener makes further clicks on a selected brush do nothing until Deselect
        // adds it back.
        buttonSelect.onClick.RemoveAllListeners();
				background.color = selectedColor;
        
        if(Selected != null)
            Selected.Invoke(this);
    }

    /// <summary>
    /// Tries the create sprite from mesh from the floor tile.
    /// </summary>
    /// <returns><c>true</c>, if create sprite from mesh was tryed, <c>false</c> otherwise.</returns>
    /// <param name="go">Floor tile GameObject prefab</param>
    /// <param name="sprite">New sprite instance</param>
    bool TryCreateSpriteFromMesh(GameObject go, out Sprite sprite)
    {
        // Returns false when the prefab lacks a mesh, a material or a Texture2D main texture;
        // Initialize then falls back to the text label.
        sprite = null;

        var mesh_filter = go.GetComponent<MeshFilter>();
        if(mesh_filter == null || mesh_filter.sharedMesh == null)
            return false;

        var mesh_renderer = go.GetComponent<MeshRenderer>();
        if(mesh_renderer == null || mesh_renderer.sharedMaterial == null)
            return false;

        var texture = mesh_renderer.sharedMaterial.mainTexture as Texture2D;
        if(texture == null)
            return false;

        // Bounding box of all UVs, started inverted so the first UV sets every edge.
        var uv_bounding = new Rect();
        uv_bounding.yMin = uv_bounding.xMin = float.MaxValue;
        uv_bounding.yMax = uv_bounding.xMax = float.MinValue;
        foreach(var uv in mesh_filter.sharedMesh.uv)
        {
            if(uv.x < uv_bounding.xMin) uv_bounding.xMin = uv.x;
            if(uv.y < uv_bounding.yMin) uv_bounding.yMin = uv.y;
            if(uv_bounding.xMax < uv.x) uv_bounding.xMax = uv.x;
            if(uv_bounding.yMax < uv.y) uv_bounding.yMax = uv.y;
        }

        // UVs run 0 to 1, so scaling by the texture size gives pixels, e.g. UVs from 0.25 to 0.5
        // on a 256-pixel-wide texture span x 64 to 128.
        var rect = new Rect(uv_bounding);
        rect.xMin *= texture.width;
        rect.yMin *= texture.height;
        rect.xMax *= texture.width;
        rect.yMax *= texture.height;
        
        // The sprite has its pivot at the centre and uses 32 pixels per unit.
        sprite = Sprite.Create(texture, rect, new Vector2(0.5f, 0.5f), 32f);
        return true;
    }
}
