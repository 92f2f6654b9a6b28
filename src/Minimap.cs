/*
 * Draws two maps. GenerateRoomMap paints the current room's tile grid into a texture, one texel
 * per tile, and Update moves that image opposite to the player. GenerateLevelMap lays out room,
 * icon and connection images at grid positions from RoomHelper. It reveals the rooms the player
 * knows about, or every non-secret room once the map item is held, and draws links only from
 * explored rooms, the current room, or every shown room when the map is held. Images from a
 * previous level map are destroyed before a new one is built.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[RequireComponent(typeof(Mask)), RequireComponent(typeof(ScrollRect))]
public class Minimap : MonoBehaviour
{
    public Image roomMap = null;
    public Image levelMap = null;

    public Transform Player { get; set; }

    /// <summary>
    /// UI units per tile. Awake snaps it to a power of two (5 becomes 4, 7 becomes 8), and it is
    /// used for both the room map size and the scroll.
    /// </summary>
    public int scale = 4;

    public Vector2 levelMapRoomSize = new Vector2(32, 32);
    public Vector2 iconSize = new Vector2(16,16);
    public int levelMapRoomBorder = 2;
    public int levelMapRoomEXit = 4;
    public int levelMapRoomPadding = 2;
    public Transform roomContainer;
    public Transform connectionContainer;
    public Transform iconContainer;
    public Sprite[] roomSprites;
    public Sprite[] connectionHorizontalSprites;
    public Sprite[] connectionVerticalSprites;
    public Sprite iconCross = null;
    public Sprite iconQuestionMark = null;
    public Sprite iconBoss = null;
    public Sprite iconBuilding = null;
    public Sprite iconGoldenChest = null;
    
    /// <summary>
    /// Room map texture size in texels; the room map's sizeDelta is this multiplied by scale.
    /// </summary>
    private Vector2 mapSizeDelta = Vector2.zero;
    /// <summary>
    /// Holds every image GenerateLevelMap creates, so the next call can destroy them.
    /// </summary>
    private List<Image> imageInstanceTable = null;

    private void Awake()
    {
        scale = Mathf.ClosestPowerOfTwo(scale);
        roomMap.enabled = false;
    }

    private void Update()
    {
        // In Adventure games the player transform is fetched from LevelManager whenever it is
        // unset. Other game types must assign Player themselves.
        if (Player == null && GameManager.Instance.GameType == GameType.Adventure)
        {
            Player = LevelManager.Instance.Player.transform;
        }
        
        if (Player != null)
        {
            // World x and z become map x and y, negated so the image moves against the player.
            // With scale 4 the offset is 2 (integer division), so a player at x 3, z 5 gives a
            // local position of (-14, -22).
            Vector3 new_position = new Vector3(-Player.position.x, -Player.position.z, 0);
            float offset = scale / 2;
            new_position *= scale;
            new_position.x -= offset;
            new_position.y -= offset;
            roomMap.transform.localPosition = new_position;
        }
    }

    public void GenerateLevelMap(Room current_room)
    {
        if (imageInstanceTable == null) {
            imageInstanceTable = new List<Image>();
        }
        else {
            foreach (Image image in imageInstanceTable) {
                if (image != null) {
                    Destroy(image.gameObject);
                }
            }
        }

        // Each room returned here comes with a grid Point, and those points drive every position
        // below.
        Dictionary<Room, Point> positionedRoomTable = RoomHelper.GetPositionedRoomTable(current_room);

        List<Room> handledRoomTable = new List<Room>();

        bool has_map = AdventureData.Instance.ItHoldsItem(ItemType.MAP);

       
        foreach (KeyValuePair<Room, Point> entry in positionedRoomTable)
        {
            Room room = entry.Key;

            // With the map, undiscovered rooms that have a building, an indestructible chest or a
            // boss become Explored, so their icons show. Other undiscovered rooms become
            // Discovered. This writes room.State on the room itself.
            if (has_map && room.State == RoomState.Undiscovered)
            {
                if (room.ItHasBuilding || room.ItHasIndestructibleChest || room.ItIsBossRoom)
                {
                    room.State = RoomState.Explored;
                }
                else
                {
                    room.State = RoomState.Discovered;
                }
            }

            // Undiscovered rooms and secret rooms get no image.
            if (room.State == RoomState.Undiscovered || room.ItIsSecretRoom) { continue; }
            
            Vector3 room_position = GetRoomMapPosition(entry.Value);
            float half_width = levelMapRoomSize.x / 2f;
            float half_height = levelMapRoomSize.y / 2f;
            // Integer division: a padding of 2 or 3 both give 1.
            float half_padding = levelMapRoomPadding / 2;
           

            // Each room image uses a random room sprite at its native size.
            Image image = GetRoomImage(room);
            image.rectTransform.anchoredPosition = room_position;
            imageInstanceTable.Add(image);
            
            // The current room never gets an icon.
            if (room != LevelManager.Instance.CurrentRoom)
            {
                Image roomIcon = null;

                // Discovered rooms show only a boss or question-mark icon. Explored rooms show a
                // boss, building or golden-chest icon, in that order of priority, or none.
                if (room.State == RoomState.Discovered)
                {
                    if (room.ItIsBossRoom)
                    {
                        roomIcon = UIComponentFactory.Instance.InstantiateImage(iconBoss, iconContainer);
                    }
                    else
                    {
                        roomIcon = UIComponentFactory.Instance.InstantiateImage(iconQuestionMark, iconContainer);
                    }
                }
                else if (room.ItIsBossRoom)
                {
                    roomIcon = UIComponentFactory.Instance.InstantiateImage(iconBoss, iconContainer);
                }
                else if (room.ItHasBuilding)
                {
                    roomIcon = UIComponentFactory.Instance.InstantiateImage(iconBuilding, iconContainer);
                }
                else if (room.ItHasIndestructibleChest)
                {
                    roomIcon = UIComponentFactory.Instance.InstantiateImage(iconGoldenChest, iconContainer);
                }

                if (roomIcon != null)
                {
                    roomIcon.rectTransform.anchoredPosition = room_position;
                    roomIcon.rectTransform.sizeDelta = iconSize;

                    imageInstanceTable.Add(roomIcon);
                }
            }

            

            if (has_map || room.State == RoomState.Explored || room == LevelManager.Instance.CurrentRoom)
            {
                if (room.ConnectedRoomTable != null)
                {
                    foreach (var connection in room.ConnectedRoomTable)
                    {
                        // Links to null or secret neighbours are skipped, as are links to rooms in
                        // handledRoomTable.
                        if (connection.Value == null || connection.Value.ItIsSecretRoom || handledRoomTable.Contains(connection.Value)) { continue; }
                        
                        Vector2 connection_position = room_position;
                        Sprite connection_sprite;
                        // Each link is offset from the room centre by half the room size plus half
                        // the padding. With size 32 and padding 2, a top link sits 17 units above
                        // the centre. TOP_RIGHT and any unlisted key fall through to the default
                        // and are drawn as top links.
                        switch (connection.Key)
                        {
                            case Location.TOP:
                            case Location.TOP_RIGHT:
                            default:
                                connection_position.y += half_height + half_padding;
                                connection_sprite = connectionVerticalSprites[Random.Range(0, connectionVerticalSprites.Length)];
                                break;

                            case Location.RIGHT:
                                connection_position.x += half_width + half_padding;
                                connection_sprite = connectionHorizontalSprites[Random.Range(0, connectionHorizontalSprites.Length)];
                                break;

                            case Location.BOTTOM:
                                connection_position.y -= half_height + half_padding;
                                connection_sprite = connectionVerticalSprites[Random.Range(0, connectionVerticalSprites.Length)];
                                break;

                            case Location.LEFT:
                                connection_position.x -= half_width + half_padding;
                                connection_sprite = connectionHorizontalSprites[Random.Range(0, connectionHorizontalSprites.Length)];
                                break;
                        }

                        Image connection_image = UIComponentFactory.Instance.InstantiateImage(connection_sprite, connectionContainer);
                        // The link takes the colour of the room image it starts from.
                        connection_image.color = image.color;
                        connection_image.rectTransform.anchoredPosition = connection_position;
                        connection_image.rectTransform.sizeDelta = connection_sprite.rect.size;
                        imageInstanceTable.Add(connection_image);
                    }
                }
            }
        }
    }

    private Image GetRoomImage(Room room)
    {
        // The sprite is picked at random on every call, so a regenerated map can show different
        // variants.
        Image image = UIComponentFactory.Instance.InstantiateImage(roomSprites[Random.Range(0, roomSprites.Length)], roomContainer);
        image.rectTransform.sizeDelta = image.sprite.rect.size;
        return image;
    }

    /// <summary>
    /// Builds a texture the size of levelMapRoomSize: a black border levelMapRoomBorder thick with
    /// the interior filled with color. For explored rooms with connections, it also opens a gap
    /// levelMapRoomEXit wide, centred on each side that has a non-secret neighbour.
    /// </summary>
    private Texture2D GenerateRoomTexture(Room room, Color color)
    {
        int innerWidth = (int)levelMapRoomSize.x - levelMapRoomBorder * 2;
        int innerHeight = (int)levelMapRoomSize.y - levelMapRoomBorder * 2;

        Texture2D texture = new Texture2D((int)levelMapRoomSize.x, (int)levelMapRoomSize.y);
        
        Color[] colorTable = new Color[texture.width * texture.height];
        for (int i = 0; i < colorTable.Length; i++)
        {
            colorTable[i] = Color.black;
        }
        texture.SetPixels(0, 0, texture.width, texture.height, colorTable);

        colorTable = new Color[innerWidth * innerHeight];

        for (int i = 0; i < colorTable.Length; i++)
        {
            colorTable[i] = color;
        }
        texture.SetPixels(levelMapRoomBorder, levelMapRoomBorder, innerWidth, innerHeight, colorTable);

        if (room.State == RoomState.Explored && room.ConnectedRoomTable != null)
        {
            colorTable = new Color[levelMapRoomBorder * levelMapRoomEXit];

            for (int i = 0; i < colorTable.Length; i++)
            {
                colorTable[i] = color;
            }

            foreach (var entry in room.ConnectedRoomTable)
            {
                if (entry.Value.ItIsSecretRoom) { continue; }

                switch (entry.Key)
                {
                    case Location.TOP:
                        // Example with size 32, border 2 and exit 4: the top gap covers x 14 to 17
                        // on rows 30 and 31.
                        texture.SetPixels(((int)levelMapRoomSize.x - levelMapRoomEXit) / 2, (int)levelMapRoomSize.y - levelMapRoomBorder, levelMapRoomEXit, levelMapRoomBorder, colorTable);
                        break;

                    case Location.RIGHT:
                        texture.SetPixels((int)levelMapRoomSize.x - levelMapRoomBorder, ((int)levelMapRoomSize.y - levelMapRoomEXit) / 2, levelMapRoomBorder, levelMapRoomEXit, colorTable);
                        break;

                    case Location.BOTTOM:
                        texture.SetPixels(((int)levelMapRoomSize.x - levelMapRoomEXit) / 2, 0, levelMapRoomEXit, levelMapRoomBorder, colorTable);
                        break;

                    case Location.LEFT:
                        texture.SetPixels(0, ((int)levelMapRoomSize.y - levelMapRoomEXit) / 2, levelMapRoomBorder, levelMapRoomEXit, colorTable);
                        break;
                }
            }
        }

        // Uploads without mipmaps and releases the CPU copy, so the texture can't be read or
        // edited afterwards.
        texture.Apply(false,true);
        return texture;
    }

    public void GenerateRoomMap(TileType[] tile_table, int width, int height)
    {
        int texture_width = MathHelper.CeilToPowerOfTwo(width);
        int texture_height = MathHelper.CeilToPowerOfTwo(height);

        Texture2D texture = new Texture2D(texture_width, texture_height);
        // Starts from the texture's initial pixels. NONE and WALL cells only set alpha to 0 and
        // keep the colour found there.
        Color[] colorTable = texture.GetPixels();
        for (int y = 0; y < texture_height; y++)
        {
            // tile_table is row-major with width entries per row, while texture rows are
            // texture_width long, so the two offsets are kept separately.
            int tileOffset = y * width;
            int colorOffset = y * texture_width;
            for (int x = 0; x < texture_width; x++)
            {
                int color_index = colorOffset + x;
                
                TileType tile_type = TileType.NONE;
                // Texels outside the width by height grid stay NONE and become transparent.
                if (x < width && y < height)
                {
                    tile_type = tile_table[tileOffset + x];
                }

                // Floor-like tiles become blue, room connections green, shops white and shop
                // entries red. Any other type is transparent.
                switch (tile_type)
                {
                    case TileType.NONE:
                    case TileType.WALL:
                        colorTable[color_index].a = 0;
                        break;

                    case TileType.FLOOR:
                    case TileType.PATH:
                    case TileType.INDESTRUCTIBLE:
                    case TileType.DESTRUCTIBLE:
                        colorTable[color_index] = Color.blue;
                        break;

                    case TileType.ROOM_CONNECTION:
                        colorTable[color_index] = Color.green;
                        break;

                    case TileType.SHOP:
                        colorTable[color_index] = Color.white;
                        break;

                    case TileType.SHOP_ENTRY:
                        colorTable[color_index] = Color.red;
                        break;

                    default:
                        colorTable[color_index].a = 0;
                        break;
                }
            }
        }

        texture.SetPixels(colorTable);
        texture.Apply();

        RectTransform rect_transform = roomMap.GetComponent<RectTransform>();
        Rect rect = new Rect(0, 0, texture_width, texture_height);
        mapSizeDelta = new Vector2(texture_width, texture_height);
        // The sprite uses roomMap's pivot. sizeDelta is multiplied by scale so one tile spans
        // scale units, matching the scroll in Update.
        roomMap.sprite = Sprite.Create(texture, rect, rect_transform.pivot);
        rect_transform.sizeDelta = mapSizeDelta * scale;
    }

    private Vector3 GetRoomMapPosition(Point room_position)
    {
        // Each axis is the grid coordinate times room size plus padding. With size 32 and padding
        // 2, point (2, -1) maps to (68, -34), with z at 0.
        return new Vector2 { x = room_position.x * levelMapRoomSize.x + room_position.x * levelMapRoomPadding, y = room_position.y * levelMapRoomSize.y + room_position.y * levelMapRoomPadding };
    }
}
