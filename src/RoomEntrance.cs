/*
 * Animates a corridor entrance closing and opening by sliding wall pieces along it. Initialize
 * walks from the entry tile along the corridor, recording a five-tile row across it for each step,
 * keeps the tile just past the last row as a trigger and listens for player events; a secret
 * entrance is closed instantly and also listens for tile events. CloseRoutine builds an instance
 * grid matching the rows, slides the wall from row 0 to the last row and overrides that row's
 * centre tile as wall; OpenRoutine slides it back and destroys it. The two routines share
 * tileInstanceTable, so an open relies on an earlier close.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections.Generic;
using Utility.Audio;

public class RoomEntrance : MonoBehaviour {
  /// <summary>
  /// Replaced with a fresh event in Awake; both routines invoke it when they finish.
  /// </summary>
  public UnityEvent onStateChange;
  [NonSerialized]
  Room room;
  Location location;
  /// <summary>
  /// One entry per corridor step from the entry tile, each holding in order the outer left, inner
  /// left, centre, inner right and outer right tiles across the corridor.
  /// </summary>
  List<Point[]> tileTable;
  /// <summary>
  /// Rows match tileTable and columns the five positions; filled by CloseRoutine and set to null at
  /// the end of OpenRoutine.
  /// </summary>
  GameObject[,] tileInstanceTable;
  bool itIsSecret;
  /// <summary>
  /// First tile past the last recorded row; a bomb detonation or head butt on it reveals a secret
  /// entrance.
  /// </summary>
  Point trigger;
  UnityEvent onTriggerEnter;

  public bool IsOpen {
    get;
    private set;
  }

  /// <summary>
  /// Created on first access, so the getter never returns null.
  /// </summary>
  public UnityEvent OnTriggerEnter {
    get {
      if (onTriggerEnter == null) {
        onTriggerEnter = new UnityEvent();
      }
      return onTriggerEnter;
    }
  }

  void Awake() {
    onStateChange = new UnityEvent();
  }

  void Start() {

  }

  /// <summary>
  /// A secret entrance still closed when destroyed writes WALL_SECRET into the room at the last
  /// row's centre, the tile CloseRoutine overrides.
  /// </summary>
  void OnDestroy() {
    if (itIsSecret) {
      LevelManager.Instance.TileEvent.RemoveListener(OnTileEvent);
      room.SetTileType(tileTable[tileTable.Count - 1][2], TileType.WALL_SECRET);
    }
  }

  public void Initialize(Room room, Room other_room, Point entry_tile, Location location) {
    this.room = room;
    this.location = location;
    itIsSecret = other_room != null && other_room.ItIsSecretRoom;
    tileTable = new List<Point[]>();

    Point normal, travel;
    // normal points across the corridor and travel along it. Example: for TOP with entry (4,10),
    // the first row is (2,10),(3,10),(4,10),(5,10),(6,10) and the next row is centred on (4,9).
    switch (location) {
      case Location.TOP:
        normal = new Point(1, 0);
        travel = new Point(0, -1);
        break;
      case Location.RIGHT:
        normal = new Point(0, 1);
        travel = new Point(-1, 0);
        break;
      case Location.BOTTOM:
        normal = new Point(1, 0);
        travel = new Point(0, 1);
        break;
      case Location.LEFT:
        normal = new Point(0, 1);
        travel = new Point(1, 0);
        break;
      default:
        return;
    }

    var tile = entry_tile;

    var left_inner_tile = (tile - normal);
    var left_tile = left_inner_tile - normal;

    var right_inner_tile = (tile + normal);
    var right_tile = right_inner_tile + normal;

    var room_tile = room.GetTileType(tile.x, tile.y);
    // The centre type is read once, at the entry tile, which must be ROOM_CONNECTION or PATH; the
    // walk then continues while both inner side tiles are walls.
    while ((room_tile == TileType.ROOM_CONNECTION || room_tile == TileType.PATH) &&
            GetTileType(room, left_inner_tile) == TileType.WALL &&
            GetTileType(room, right_inner_tile) == TileType.WALL) {
      var tile_points = new Point[5];
      tile_points[0] = left_tile;
      tile_points[1] = left_inner_tile;
      tile_points[2] = tile;
      tile_points[3] = right_inner_tile;
      tile_points[4] = right_tile;

      tileTable.Add(tile_points);

      tile += travel;
      left_inner_tile = (tile - normal);
      left_tile = left_inner_tile - normal;
      right_inner_tile = (tile + normal);
      right_tile = right_inner_tile + normal;
    }

    trigger = tile;

    LevelManager.Instance.PlayerEvent.AddListener(OnPlayerEvent);

    // CloseRoutine has no yields when instant, so this close finishes inside the call; Close
    // accepts an entrance that is not open only when it is secret and instant.
    if (itIsSecret) {
      Close(true);
      LevelManager.Instance.TileEvent.AddListener(OnTileEvent);
    }
    else {
      IsOpen = true;
    }
  }

  public void Open() {
    // A secret entrance ignores Open until OnTileEvent clears itIsSecret.
    if (!IsOpen && !itIsSecret) {
      AudioManager.Instance.Play(AudioTrigger.ROOM_OPEN);
      LevelManager.Instance.CameraShake.Shake(0.025f, 0.5f, 0);
      StartCoroutine(OpenRoutine());
      IsOpen = true;
    }
  }

  System.Collections.IEnumerator OpenRoutine() {

    yield return new WaitForSeconds(0.1f);

    // Columns 1 and 3 of the last row hold the straight wall pieces CloseRoutine left there; they
    // are swapped back for inner-corner pieces before the wall slides back.
    var step = tileTable.Count - 1;

    ClearTileInstance(step, 1);
    ClearTileInstance(step, 3);

    var wall_tileset = room.Tileset.WallTileset;

    switch (location) {
      case Location.TOP:
        tileInstanceTable[step, 1] = GetTileInstance(room, new Point(), wall_tileset, TileType.WALL, WallType.TOP_LEFT_INNER);
        tileInstanceTable[step, 3] = GetTileInstance(room, new Point(), wall_tileset, TileType.WALL, WallType.TOP_RIGHT_INNER);
        break;
      case Location.RIGHT:
        tileInstanceTable[step, 1] = GetTileInstance(room, new Point(), wall_tileset, TileType.WALL, WallType.BOTTOM_RIGHT_INNER);
        tileInstanceTable[step, 3] = GetTileInstance(room, new Point(), wall_tileset, TileType.WALL, WallType.TOP_RIGHT_INNER);
        break;
      case Location.BOTTOM:
        tileInstanceTable[step, 1] = GetTileInstance(room, new Point(), wall_tileset, TileType.WALL, WallType.BOTTOM_RIGHT_INNER);
        tileInstanceTable[step, 3] = GetTileInstance(room, new Point(), wall_tileset, TileType.WALL, WallType.BOTTOM_LEFT_INNER);
        break;
      case Location.LEFT:
        tileInstanceTable[step, 1] = GetTileInstance(room, new Point(), wall_tileset, TileType.WALL, WallType.BOTTOM_LEFT_INNER);
        tileInstanceTable[step, 3] = GetTileInstance(room, new Point(), wall_tileset, TileType.WALL, WallType.TOP_LEFT_INNER);
        break;
      default:
        yield break;
    }

    // Drops the wall override CloseRoutine set on the last row's centre.
    room.RemoveOverrideTileType(tileTable[tileTable.Count - 1][2]);

    // Walks rows from last to 0: each pass reactivates the room's tiles in that row, destroys the
    // instance in the row before, moves this row's instance there and reactivates the room's tiles
    // in that row before, pausing 0.1 s per row.
    step = tileTable.Count - 1;
    while (step > -1) {
      for (int i = 0; i < 5; i++) {
        var tile = tileTable[step][i];

        RoomTileInstanceSetActive(tile, true);

        if (step > 0) {
          var previous_step = step - 1;
          var previous_tile = tileTable[previous_step][i];

          ClearTileInstance(previous_step, i);

          var tile_instance = tileInstanceTable[step, i];
          if (tile_instance != null) {
            tile_instance.transform.position = new Vector3(previous_tile.x, 0, previous_tile.y);
          }

          tileInstanceTable[previous_step, i] = tile_instance;

          tile_instance = room.GetTileInstance(previous_tile.x, previous_tile.y);
          if (tile_instance != null) {
            tile_instance.SetActive(true);
          }
        }
      }

      yield return new WaitForSeconds(0.1f);
      step -= 1;
    }
    // Row 0 still holds the moved pieces after the loop; destroying them removes the wall.
    for (int i = 0; i < 5; i++) {
      ClearTileInstance(0, i);
    }

    tileInstanceTable = null;

    if (onStateChange != null)
      onStateChange.Invoke();
  }

  /// <summary>
  /// Runs for an open entrance, or for a secret one closed instantly. The player listener is
  /// removed even when the room has no tileset.
  /// </summary>
  public void Close(bool instant = false) {
    if (IsOpen || itIsSecret && instant) {
      var tileset = room.Tileset;
      if (tileset != null) {
        if (!instant) {
          AudioManager.Instance.Play(AudioTrigger.ROOM_CLOSE);
          LevelManager.Instance.CameraShake.Shake(0.025f, 0.5f, 0);
        }
        StartCoroutine(CloseRoutine(tileset, instant));
        GameManager.Instance.HandleGameEvent(GameEventType.ROOM_CLOSED, null);
        IsOpen = false;
      }
      LevelManager.Instance.PlayerEvent.RemoveListener(OnPlayerEvent);
    }
  }

  System.Collections.IEnumerator CloseRoutine(Tileset tileset, bool instant) {
    // Row 0 starts as the wall: inner corners in columns 1 and 3, the main wall in column 2
    // (secret variant for a secret entrance) and nothing in columns 0 and 4. They get a default
    // Point and are placed by the loop below.
    tileInstanceTable = new GameObject[tileTable.Count, 5];
    tileInstanceTable[0, 0] = null;

    WallType main_wall_type;

    switch (location) {
      case Location.TOP:
        tileInstanceTable[0, 1] = GetTileInstance(room, new Point(), tileset.WallTileset, TileType.WALL, WallType.TOP_LEFT_INNER);
        tileInstanceTable[0, 2] = GetTileInstance(room, new Point(), tileset.WallTileset, itIsSecret ? TileType.WALL_SECRET : TileType.WALL, WallType.TOP);
        tileInstanceTable[0, 3] = GetTileInstance(room, new Point(), tileset.WallTileset, TileType.WALL, WallType.TOP_RIGHT_INNER);
        main_wall_type = WallType.TOP;
        break;
      case Location.RIGHT:
        tileInstanceTable[0, 1] = GetTileInstance(room, new Point(), tileset.WallTileset, TileType.WALL, WallType.BOTTOM_RIGHT_INNER);
        tileInstanceTable[0, 2] = GetTileInstance(room, new Point(), tileset.WallTileset, itIsSecret ? TileType.WALL_SECRET : TileType.WALL, WallType.RIGHT);
        tileInstanceTable[0, 3] = GetTileInstance(room, new Point(), tileset.WallTileset, TileType.WALL, WallType.TOP_RIGHT_INNER);
        main_wall_type = WallType.RIGHT;
        break;
      case Location.BOTTOM:
        tileInstanceTable[0, 1] = GetTileInstance(room, new Point(), tileset.WallTileset, TileType.WALL, WallType.BOTTOM_RIGHT_INNER);
        tileInstanceTable[0, 2] = GetTileInstance(room, new Point(), tileset.WallTileset, itIsSecret ? TileType.WALL_SECRET : TileType.WALL, WallType.BOTTOM);
        tileInstanceTable[0, 3] = GetTileInstance(room, new Point(), tileset.WallTileset, TileType.WALL, WallType.BOTTOM_LEFT_INNER);
        main_wall_type = WallType.BOTTOM;
        break;
      case Location.LEFT:
        tileInstanceTable[0, 1] = GetTileInstance(room, new Point(), tileset.WallTileset, TileType.WALL, WallType.BOTTOM_LEFT_INNER);
        tileInstanceTable[0, 2] = GetTileInstance(room, new Point(), tileset.WallTileset, itIsSecret ? TileType.WALL_SECRET : TileType.WALL, WallType.LEFT);
        tileInstanceTable[0, 3] = GetTileInstance(room, new Point(), tileset.WallTileset, TileType.WALL, WallType.TOP_LEFT_INNER);
        main_wall_type = WallType.LEFT;
        break;
      default:
        yield break;
    }

    tileInstanceTable[0, 4] = null;

    var tile = tileTable[tileTable.Count - 1][2];
    room.OverrideTileType(tile, TileType.WALL);

    // Each step hides the room's tiles in the row before, leaves a NONE-type instance there and
    // moves that row's pieces into this row. Example with three rows: the wall is placed in rows
    // 0, 1 and 2 in turn, with a 0.1 s wait after each unless instant.
    for (int step = 0; step < tileTable.Count; step++) {
      for (int i = 0; i < 5; i++) {
        var next_tile = tileTable[step][i];

        if (step > 0) {
          var previous_step = step - 1;
          var previous_tile = tileTable[previous_step][i];

          RoomTileInstanceSetActive(previous_tile, false);

          GameObject entrance_tile_instance;
          // On the final step the corner pieces in columns 1 and 3 are destroyed and replaced with
          // straight pieces of the main wall type, and the room's tiles at those columns in the
          // last row are hidden.
          if (step == (tileTable.Count - 1)) {
            entrance_tile_instance = GetTileInstance(room, previous_tile, tileset.WallTileset, TileType.NONE);
            if (i == 1 || i == 3) {
              RoomTileInstanceSetActive(next_tile, false);

              ClearTileInstance(previous_step, i);
              tileInstanceTable[previous_step, i] = GetTileInstance(room, tileTable[previous_step][i], tileset.WallTileset, TileType.WALL, main_wall_type);
            }
          }
          else {
            entrance_tile_instance = GetTileInstance(room, previous_tile, tileset.WallTileset, TileType.NONE);
          }

          tileInstanceTable[step, i] = tileInstanceTable[previous_step, i];
          tileInstanceTable[previous_step, i] = entrance_tile_instance;

          // For a BOTTOM entrance on the last step, a tileset named with "forest" hides the piece
          // moved into the last row, and one named with "ranch" hides the piece left in the row
          // before.
          if (location == Location.BOTTOM && step == (tileTable.Count - 1)) {
            GameObject tile_instance = null;
            if (room.Tileset.name.ToLower().Contains("forest")) {
              tile_instance = tileInstanceTable[step, i];
            }
            else if (room.Tileset.name.ToLower().Contains("ranch")) {
              tile_instance = tileInstanceTable[previous_step, i];
            }
            if (tile_instance != null) {
              tile_instance.SetActive(false);
            }
          }
        }

        var entrance_tile_instance_position = new Vector3(next_tile.x, 0, next_tile.y);

        var entrance_tile_instance_game_object = tileInstanceTable[step, i];
        if (entrance_tile_instance_game_object != null) {
          entrance_tile_instance_game_object.transform.position = entrance_tile_instance_position;
        }

        // Bombs in the wall's path are told to dispose themselves.
        if (room.GetTileType(next_tile) == TileType.BOMB) {
          var room_tile_instance_game_object = room.GetTileInstance(next_tile.x, next_tile.y);
          if (room_tile_instance_game_object != null) {
            var bomb = room_tile_instance_game_object.GetComponent<Explosive>();
            if (bomb != null) {
              bomb.DisposeOnRoomClose();
            }
          }
        }
      }
      if (!instant) {
        yield return new WaitForSeconds(0.1f);
      }
    }

    if (onStateChange != null)
      onStateChange.Invoke();
  }

  /// <summary>
  /// Tiles carrying an Explosive are skipped, so bombs are never hidden or shown here.
  /// </summary>
  void RoomTileInstanceSetActive(Point tile, bool is_active) {
    var tile_instance = room.GetTileInstance(tile.x, tile.y);
    if (tile_instance != null) {
      var explosive = tile_instance.GetComponent<Explosive>();
      if (explosive != null) {
        return;
      }
      tile_instance.SetActive(is_active);
    }
  }

  /// <summary>
  /// Wall and secret-wall types use the wall-type variant; other types are fetched by type alone. A
  /// TileBehaviour on the result is initialized with the given room and tile.
  /// </summary>
  GameObject GetTileInstance(Room room, Point tile, WallTileset wall_tileset, TileType tile_type, WallType wall_type = WallType.NONE) {
    GameObject tile_instance;
    switch (tile_type) {
      case TileType.WALL:
      case TileType.WALL_SECRET:
        tile_instance = wall_tileset.GetTileInstance(tile_type, wall_type);
        break;
      default:
        tile_instance = wall_tileset.GetTileInstance(tile_type);
        break;
    }
    if (tile_instance != null) {
      var tile_behaviour = tile_instance.GetComponent<TileBehaviour>();
      if (tile_behaviour != null) {
        tile_behaviour.Initialize(room, tile);
      }
    }
    return tile_instance;
  }

  /// <summary>
  /// Destroys the stored object but leaves the slot pointing to it; callers then overwrite the slot
  /// or drop the whole table.
  /// </summary>
  void ClearTileInstance(int dimension, int index) {
    var tile_game_object = tileInstanceTable[dimension, index];
    if (tile_game_object != null) {
      Destroy(tile_game_object);
    }
  }

  TileType GetTileType(Room room, Point tile) {
    return room.GetTileType(tile.x, tile.y);
  }

  /// <summary>
  /// Once such a hit lands on the trigger tile, the entrance stops being secret, opens, chimes and
  /// stops listening for tile events.
  /// </summary>
  void OnTileEvent(TileEventType type, TileBehaviour tile_behaviour) {
    switch (type) {
      case TileEventType.BOMB_DETONATION:
      case TileEventType.EVIL_GOAT_HEAD_BUTT: {
          if (tile_behaviour.Tile == trigger) {
            itIsSecret = false;
            Open();
            AudioManager.Instance.Play(AudioTrigger.MISC_CHIME);
            LevelManager.Instance.TileEvent.RemoveListener(OnTileEvent);
          }
        }
        break;
    }
  }

  /// <summary>
  /// The first ROOM_CHANGE with the player off a PATH tile fires OnTriggerEnter when enemies are
  /// alive, then unsubscribes.
  /// </summary>
  void OnPlayerEvent(PlayerEventType type, Player player) {
    switch (type) {
      case PlayerEventType.ROOM_CHANGE: {
          if (player.GetTileType() != TileType.PATH) {
            if (LevelManager.Instance.LivingEnemyCount > 0 && OnTriggerEnter != null) {
              OnTriggerEnter.Invoke();
            }
            LevelManager.Instance.PlayerEvent.RemoveListener(OnPlayerEvent);
          }
        }
        break;
      default:
        break;
    }

  }
}
