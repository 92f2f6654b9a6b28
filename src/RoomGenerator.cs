/*
 * Builds a Room from generated areas. Each AreaGenerator yields areas that the AreaConnector links
 * as they are made, while the outermost area on each side is tracked. Those extremes size a flat
 * tile table with padding on all sides and give one door point per side. The areas are shifted
 * into that table and painted into it, and the room then gets an optional grid, deep-cloned enemy
 * spawners and the technique's Path.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class RoomGenerator : RoomTechnique {
  [SerializeField]
  AreaGenerator[] areaGenerator;
  [SerializeField]
  AreaConnector areaConnector;
  [SerializeField]
  GridGenerator gridGenerator;
  [SerializeField]
  SpawnRandom[] enemySpawnerTable;

  Area[] areaTable;

  [SerializeField]
  int roomPadding = 5;

  public Area[] AreaTable { get { return areaTable; } }

  public int RoomPadding {
    get { return roomPadding; }
    // The property clamps to at least 1; the serialized field itself is not clamped.
    set { roomPadding = Mathf.Max(value, 1); }
  }

  public void InitializeDefault() {
    areaGenerator = new AreaGenerator[3];
    areaGenerator[0] = new AreaGenerator(5, 1, 1, 10, 10);
    areaGenerator[1] = new AreaGenerator(1, 10, 10, 10, 10);
    areaGenerator[2] = new AreaGenerator(5, 1, 1, 10, 10);
    // Only the middle generator is flagged to contain the shop.
    areaGenerator[1].ContainsShop = true;
    areaConnector = new AreaConnector(2, 6);
    gridGenerator = new GridGenerator();
  }

  public void Initialize(params AreaGenerator[] area_generator_table) {
    this.areaGenerator = area_generator_table;
    // Replaces the generators and connector but keeps the current gridGenerator and spawners.
    this.areaConnector = new AreaConnector(2, 6);
  }

  protected override Room InternalInstantiateRoom() {
    int j = 0;
    int total_area_count = 0;
    for (int i = 0; i < areaGenerator.Length; i++) {
      total_area_count += areaGenerator[i].AmountToGenerate;
    }

    // Sized from AmountToGenerate, so each generator must yield exactly that many areas through
    // HasNext; at least one area is needed, or the extremes below stay null.
    areaTable = new Area[total_area_count];

    //min = top-left, max = bottom-right
    Area largest_for_width = null, largest_for_height = null, largest_for_left = null, largest_for_top = null;
    for (int i = 0; i < areaGenerator.Length; i++) {
      var current_area_generator = areaGenerator[i];
      current_area_generator.Initialize();
      while (current_area_generator.HasNext()) {
        var current_area = current_area_generator.GenerateArea();

        areaConnector.Connect(ref current_area);

        // largest_for_width ends as the area with the smallest Min.x, largest_for_top the smallest
        // Min.y, largest_for_left the largest Max.x and largest_for_height the largest Max.y; ties
        // keep the earlier area.
        if (largest_for_width == null) {
          largest_for_width = largest_for_height = largest_for_left = largest_for_top = current_area;
        }
        else {
          if (current_area.Min.x < largest_for_width.Min.x) {
            largest_for_width = current_area;
          }
          if (current_area.Min.y < largest_for_top.Min.y) {
            largest_for_top = current_area;
          }
          if (current_area.Max.x > largest_for_left.Max.x) {
            largest_for_left = current_area;
          }
          if (current_area.Max.y > largest_for_height.Max.y) {
            largest_for_height = current_area;
          }
        }

        areaTable[j++] = current_area;
      }
    }

    // Example with padding 5: leftmost Min.x -3 and rightmost Min.x 4 with Width 6 give width 4 +
    // 6 + 3 + 10 = 23, and offset x = 3 + 5 = 8 puts the leftmost edge at column 5.
    var largest_width = (largest_for_left.Min.x + largest_for_left.Width) - largest_for_width.Min.x + RoomPadding * 2;
    var largest_height = (largest_for_height.Min.y + largest_for_height.Height) - largest_for_top.Min.y + RoomPadding * 2;
    var offset = new Point(-largest_for_width.Min.x + RoomPadding, -largest_for_top.Min.y + RoomPadding);

    var tile_table = new TileType[largest_width * largest_height];
    foreach (var area in areaTable) {
      area.ApplyOffset(offset);
      // The table is row-major with largest_width as its stride.
      area.PopulateRoom(tile_table, largest_width);
    }

    // Each door point is the midpoint of the outermost area's edge on that side, read after
    // ApplyOffset ran on the areas.
    var connections = new Dictionary<Location, Point>();
    connections.Add(Location.TOP, new Point((largest_for_top.Min.x + largest_for_top.Max.x) / 2, largest_for_top.Min.y));
    connections.Add(Location.RIGHT, new Point(largest_for_left.Max.x, (largest_for_left.Min.y + largest_for_left.Max.y) / 2));
    connections.Add(Location.BOTTOM, new Point((largest_for_height.Min.x + largest_for_height.Max.x) / 2, largest_for_height.Max.y));
    connections.Add(Location.LEFT, new Point(largest_for_width.Min.x, (largest_for_width.Min.y + largest_for_width.Max.y) / 2));

    var new_room = new Room(tile_table, largest_width, largest_height, roomPadding, connections);
    if (gridGenerator != null) {
      gridGenerator.GenerateGrid(new_room.MainGrid, new_room.Padding);
    }

    if (enemySpawnerTable != null) {
      foreach (var enemy_spawner in enemySpawnerTable) {
        // Each room gets its own deep copy of every spawner.
        new_room.AddSpawner(ExtensionMethods.DeepClone(enemy_spawner));
      }
    }
    new_room.Path = Path;

    return new_room;
  }
}
