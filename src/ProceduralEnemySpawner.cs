/*
 * Places enemies in a room by cutting its play area into zones of about five by five tiles.
 * Presets are then drawn by weighted chance, and each chosen enemy goes into one of the least
 * crowded zones that still has a free tile. Initialize(Room) runs the whole pipeline: it strips
 * earlier enemy spawners, collects fire patch tiles as blocked, builds zones, generates spawners
 * and adds them to the room. The other Initialize only builds zones, after which the public
 * GenerateSpawners can be called. zoneTable and freeTiles hold the result of the most recent
 * GenerateZones call, while roomZoneTable keeps each fully initialized room's zones for
 * visualization.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class ProceduralEnemySpawner
{
    /// <summary>
    /// Used for every room when set; otherwise one of the three size lists below is chosen by
    /// RoomSize.
    /// </summary>
    private ListEnemyPreset enemyPresetsDefault;
    private ListEnemyPreset enemyPresetsSmall;
    private ListEnemyPreset enemyPresetsMedium;
    private ListEnemyPreset enemyPresetsBig;

    private List<ProceduralEnemySpawnerZone> zoneTable;
    /// <summary>
    /// Zones per room, filled only by Initialize(Room); the spawn-area overload does not add here.
    /// </summary>
    private Dictionary<Room, List<ProceduralEnemySpawnerZone>> roomZoneTable;

    /// <summary>
    /// Sum of TileCount over the last generated zones; feeds the enemy cap in GenerateSpawners.
    /// </summary>
    private int freeTiles;
    /// <summary>
    /// Tiles handed to every new zone as blocked: fire patch tiles from the room, or the caller's
    /// safe tiles in the spawn-area overload.
    /// </summary>
    private List<Point> blockedTiles;

    public ProceduralEnemySpawner(ListEnemyPreset list_enemy_preset)
    {
        enemyPresetsDefault = list_enemy_preset;
    }

    public ProceduralEnemySpawner(ListEnemyPreset list_enemy_preset_small, ListEnemyPreset list_enemy_preset_medium, ListEnemyPreset list_enemy_preset_big)
    {
        enemyPresetsSmall = list_enemy_preset_small;
        enemyPresetsMedium = list_enemy_preset_medium;
        enemyPresetsBig = list_enemy_preset_big;
    }

    /// <summary>
    /// Only Standard and Building rooms get enemies; other room types fall through the switch
    /// untouched.
    /// </summary>
    public void Initialize(Room room)
    {
        switch (room.Type)
        {
            case RoomType.Standard:
            case RoomType.Building:
                Rect room_rect = room.MainGrid.PlayArea;
                // Zones start and end one tile inside the play area, so a play area from (0,0) to
                // (20,14) gives tiles (1,1) through (19,13).
                Point start_tile = new Point((int)room_rect.xMin + 1, (int)room_rect.yMin + 1);
                Point end_tile = new Point((int)room_rect.xMax - 1, (int)room_rect.yMax - 1);
                List<SpawnSingle> spawner_table = new List<SpawnSingle>();

                // delete old spawnsingles that use spawnsingleenemypreset
                ClearExistingEnemySpawners(room);

                // Must follow the clearing step, since that step fills blockedTiles, which every
                // zone reads when it is built.
                zoneTable = GenerateZones(room, start_tile, end_tile);
                if (roomZoneTable == null) roomZoneTable = new Dictionary<Room, List<ProceduralEnemySpawnerZone>>();

                // Dictionary.Add throws if this room is already a key, so each room can go through
                // this overload only once.
                roomZoneTable.Add(room, zoneTable);
                // The single default list wins over the three size lists whenever it was given.
                if (enemyPresetsDefault == null)
                {
                    switch (room.RoomSize)
                    {
                        case RoomSize.Small:
                            spawner_table = GenerateSpawners(room, enemyPresetsSmall);
                            break;
                        case RoomSize.Medium:
                            spawner_table = GenerateSpawners(room, enemyPresetsMedium);
                            break;

                        case RoomSize.Big:
                            spawner_table = GenerateSpawners(room, enemyPresetsBig);
                            break;
                        case RoomSize.None:
                            throw new NotImplementedException("RoomSize hasn't been initialized when generating enemies");
                    }
                }
                else
                {
                    spawner_table = GenerateSpawners(room, enemyPresetsDefault);
                }

                // Null means the chosen preset list was missing or empty; the room then gets no
                // enemies from this pass.
                if (spawner_table == null)
                {
                    break;
                }

                foreach (SpawnSingle spawner in spawner_table)
                {
                    room.AddSpawner(spawner);
                    // EnemyCount rises by one per spawner, whatever the enemy's weight.
                    room.EnemyCount++;
                }
                break;
        }
    }

    /// <summary>
    /// Builds zones for an explicit area without touching the room's spawners;
    /// GenerateSpawners(Room) afterwards works on these zones.
    /// </summary>
    public void Initialize(Room room, Rect spawn_area, List<Point> safe_tiles)
    {
        Point start_tile = new Point((int)spawn_area.xMin + 1, (int)spawn_area.yMin + 1);
        Point end_tile = new Point((int)spawn_area.xMax - 1, (int)spawn_area.yMax - 1);

        // The list is stored as given, so the zones read the caller's safe_tiles as their blocked
        // tiles.
        blockedTiles = safe_tiles;

        zoneTable = GenerateZones(room, start_tile, end_tile);
    }

    /// <summary>
    /// With no room, toggles the most recent zones; with a room, only the zones recorded for it by
    /// Initialize(Room). Unknown rooms are ignored.
    /// </summary>
    public void ToggleVisualization(Room room = null)
    {
        List<ProceduralEnemySpawnerZone> zone_table = null;

        if (room == null)
        {
            zone_table = zoneTable;
        }
        else if (roomZoneTable == null || roomZoneTable.TryGetValue(room, out zone_table) == false)
        {
            return;
        }

        if (zone_table == null)
        {
            return;
        }

        foreach (ProceduralEnemySpawnerZone zone in zone_table)
        {
            zone.ToggleVisualization();
        }
    }

    /// <summary>
    /// Acts only on the most recent zone table, not on every room in roomZoneTable.
    /// </summary>
    public void DisableVisualization()
    {
        if (zoneTable == null)
        {
            return;
        }

        foreach (ProceduralEnemySpawnerZone zone in zoneTable)
        {
            zone.DisableVisualization();
        }
    }

    /// <summary>
    /// Rebuilds blockedTiles from scratch on every call, so tiles from an earlier room do not carry
    /// over.
    /// </summary>
    private void ClearExistingEnemySpawners(Room room)
    {
        blockedTiles = new List<Point>();
        // Indexed loop so a removal followed by i-- does not skip the next spawner. Fire patches
        // are collected as blocked tiles. A room shown in the editor that holds no spawner has no
        // list yet.
        for (int i = 0; room.SpawnerTable != null && i < room.SpawnerTable.Count; i++)
        {
            SpawnSingle spawner = room.SpawnerTable[i] as SpawnSingle;
            if (spawner == null) continue;
            // Enemy spawners are dropped so a new pass does not stack on old enemies; the fire
            // patch check below still looks at the removed spawner.
            if (spawner.ItIsEnemySpawner)
            {
                room.SpawnerTable.RemoveAt(i);
                i--;
            }

            if (spawner.Type == SpawnableType.FIREPATCH)
            {
                blockedTiles.Add(spawner.Tile);
            }
        }
    }

    /// <summary>
    /// Splits the tile span into a grid of zones at least five tiles wide and tall. Spare tiles go
    /// one per zone, starting from the first row or column: 17 tiles give 17/5 = 3 zones of 5, and
    /// the 2 spare tiles make them 6, 6 and 5. Fewer than 5 tiles on either axis gives no zones,
    /// and freeTiles stays 0.
    /// </summary>
    private List<ProceduralEnemySpawnerZone> GenerateZones(Room room, Point startTile, Point endTile)
    {
        List<ProceduralEnemySpawnerZone> zones = new List<ProceduralEnemySpawnerZone>();
        int numberOfTilesX = endTile.x - startTile.x + 1;
        int numberOfTilesY = endTile.y - startTile.y + 1;

        int numberOfGridsX = 0;
        int numberOfGridsY = 0;
        numberOfGridsY = numberOfTilesY / 5;
        numberOfGridsX = numberOfTilesX / 5;

        int[] tilePerGridRows = new int[numberOfGridsY];
        int[] tilePerGridCols = new int[numberOfGridsX];

        int xPosition = 0;
        int yPosition = 0;
        int iterator = 0;
        int remainder = 0;
        freeTiles = 0;

        for (int i = 0; i < numberOfGridsY; i++)
        {
            tilePerGridRows[i] = 5;
        }

        for (int i = 0; i < numberOfGridsX; i++)
        {
            tilePerGridCols[i] = 5;
        }

        remainder = 5 * numberOfGridsY;
        // The numberOfGridsY > 0 guard keeps this from looping forever when no zone exists to take
        // the spare tiles.
        while (numberOfGridsY > 0 && remainder < numberOfTilesY)
        {
            for (int i = 0; i < numberOfGridsY; i++)
            {
                tilePerGridRows[i] = tilePerGridRows[i] + 1;
                remainder++;
                if (remainder >= numberOfTilesY)
                {
                    break;
                }
            }
        }

        remainder = 5 * numberOfGridsX;
        while (numberOfGridsX > 0 && remainder < numberOfTilesX)
        {
            for (int i = 0; i < numberOfGridsX; i++)
            {
                tilePerGridCols[i] = tilePerGridCols[i] + 1;
                remainder++;
                if (remainder >= numberOfTilesX)
                {
                    break;
                }
            }
        }

        // The outer loop walks grid rows along y and the inner loop walks grid columns along x;
        // xPosition and yPosition are offsets from startTile.
        for (int colPos = 0; colPos < numberOfGridsY; colPos++)
        {
            for (int rowPos = 0; rowPos < numberOfGridsX; rowPos++)
            {
                Point spawnezone_start = new Point(startTile.x + xPosition, startTile.y + yPosition);
                // The end point is the start plus the zone size, so the next zone's start equals
                // this zone's end.
                Point spawnezone_end = new Point(spawnezone_start.x + tilePerGridCols[rowPos], spawnezone_start.y + tilePerGridRows[colPos]);
                ProceduralEnemySpawnerZone zone = new ProceduralEnemySpawnerZone(room, spawnezone_start, spawnezone_end, blockedTiles);
                xPosition = xPosition + tilePerGridCols[rowPos];

                freeTiles = freeTiles + zone.TileCount;

                zones.Add(zone);
                // SumPosition is the grid row index plus the grid column index, 0 for the zone at
                // startTile.
                zone.SumPosition = colPos + rowPos;
            }

            xPosition = 0;
            yPosition = yPosition + tilePerGridRows[colPos];
        }

        return zones;
    }

    /// <summary>
    /// Uses the zones and freeTiles left by the last Initialize call, so one Initialize must run
    /// first. Returns null when no default preset list was given.
    /// </summary>
    public List<SpawnSingle> GenerateSpawners(Room room)
    {
        if (enemyPresetsDefault == null) return null;
        return GenerateSpawners(room, enemyPresetsDefault);
    }

    /// <summary>
    /// Weighted draw: each roll picks a preset in proportion to its spawn_chance among the presets
    /// still below max_occurence. It stops when the summed EnemyWeight reaches enemyCap, when every
    /// preset is used up, or when no zone can take another enemy.
    /// </summary>
    private List<SpawnSingle> GenerateSpawners(Room room, ListEnemyPreset enemy_presets)
    {
        int max_enemies_spawn_count = 0;

        if (enemy_presets == null || enemy_presets.EnemyPreset.Count == 0)
        {
            return null; // no enemy presets, no enemies :c
        }

        List<EnemyPreset> presetList = new List<EnemyPreset>();
        foreach (EnemyPreset preset in enemy_presets.EnemyPreset)
        {
            // The cloned presets are the ones whose enemy_spawned counters are advanced below.
            presetList.Add(preset.Clone());
            max_enemies_spawn_count += preset.spawn_chance;
        }

        // Caps total enemy weight, not enemy count: 85 free tiles in a DesertTileset room give
        // 85/10 + 2*3 = 14.
        int enemyCap = freeTiles / 10 + (getLevel(room) * 3);
        int totalEnemiesSpawned = 0;

        List<SpawnSingle> spawners = new List<SpawnSingle>();
        while (0 < max_enemies_spawn_count && totalEnemiesSpawned < enemyCap)
        {
            // Random.Range with ints excludes the upper bound, so the roll runs from 0 to
            // max_enemies_spawn_count - 1. With chances 3 and 7, rolls 0-2 pick the first preset
            // and rolls 3-9 pick the second.
            int enemy_spawn_chance = UnityEngine.Random.Range(0, max_enemies_spawn_count);
            int percent_chance = 0;

            foreach (EnemyPreset enemy in presetList)
            {
                // Used-up presets take no slice of the roll, matching the removal of their chance
                // from max_enemies_spawn_count.
                if (enemy.enemy_spawned == enemy.max_occurence)
                {
                    continue;
                }

                percent_chance += enemy.spawn_chance;

                if (enemy_spawn_chance < percent_chance)
                {
                    ProceduralEnemySpawnerZone zone = NextZone();
                    if (zone == null)
                    {
                        // When no zone has room left, the spawners made so far are returned even
                        // if the cap has not been reached.
                        return spawners;
                    }
                    // Torch throwers never go next to the player spawn. Another free zone away from
                    // it is used instead, and with none left the preset is retired.
                    if (enemy.enemy_name == "TORCHTHROWER" && zone.isAdjacentFromPlayerSpawn)
                    {
                        zone = NextZoneAwayFromPlayerSpawn();
                        if (zone == null)
                        {
                            // Removing the preset's chance from the total keeps later rolls within
                            // the remaining presets; break goes to a fresh roll without spawning.
                            enemy.enemy_spawned = enemy.max_occurence;
                            max_enemies_spawn_count -= enemy.spawn_chance;
                            break;
                        }
                    }

                    // Enum.Parse throws if enemy_name is not the name of a SpawnableType member.
                    SpawnSingle spawner = zone.spawnEnemy((SpawnableType)System.Enum.Parse(typeof(SpawnableType), enemy.enemy_name));
                    spawner.Initialize(room);
                    spawners.Add(spawner);
                    totalEnemiesSpawned += spawner.SpawnablePrefab.EnemyWeight;

                    // The counter is raised before the test, so a preset with max_occurence 2
                    // leaves the draw right after its second spawn.
                    if (++enemy.enemy_spawned == enemy.max_occurence)
                    {
                        max_enemies_spawn_count -= enemy.spawn_chance;
                    }

                    break;
                }
            }
        }

        return spawners;
    }

    /// <summary>
    /// Picks, at random, a zone with a free tile from those near the lowest enemy density. Pass one
    /// finds the lowest-density zone with a free tile, and ties go to the zone with more grid
    /// tiles. Pass two keeps zones at that same density whose grid count is above the chosen count
    /// minus a third of it (for 9 tiles, above 9 - 9/3 = 6). It also keeps zones whose density is
    /// below one and a half times the chosen density.
    /// </summary>
    private ProceduralEnemySpawnerZone NextZone()
    {
        if (zoneTable.Count == 0)
        {
            return null;
        }

        List<ProceduralEnemySpawnerZone> densest_zone_table = new List<ProceduralEnemySpawnerZone>();
        ProceduralEnemySpawnerZone densest_zone = zoneTable[0];
        int random_index;

        foreach (ProceduralEnemySpawnerZone zone in zoneTable)
        { // find min density
            if (zone.getEnemyDensity() < densest_zone.getEnemyDensity())
            {
                if (zone.HasFreeTile())
                {
                    densest_zone = zone;
                }
            }
            else if (zone.getEnemyDensity() == densest_zone.getEnemyDensity() && zone.grid.Count > densest_zone.grid.Count)
            {
                if (zone.HasFreeTile())
                {
                    densest_zone = zone;
                }
            }
        }

        foreach (ProceduralEnemySpawnerZone zone in zoneTable)
        { // find potential zone
            if (zone.getEnemyDensity() == (densest_zone.getEnemyDensity()))
            {
                if (zone.grid.Count > densest_zone.grid.Count - densest_zone.grid.Count / 3)
                {
                    if (zone.HasFreeTile())
                    {
                        densest_zone_table.Add(zone);
                    }
                }
            }
            else if (zone.getEnemyDensity() < (densest_zone.getEnemyDensity() + ((float)densest_zone.getEnemyDensity()) / 2.0f))
            {
                if (zone.HasFreeTile())
                {
                    densest_zone_table.Add(zone);
                }
            }
        }

        if (densest_zone_table.Count == 0)
        {
            // Null here tells GenerateSpawners to stop placing enemies.
            Debug.Log("no more potential zones");
            return null;
        }

        random_index = UnityEngine.Random.Range(0, densest_zone_table.Count);
        densest_zone = densest_zone_table[random_index];
        return densest_zone;
    }

    /// <summary>
    /// Random pick among zones that have a free tile and are not flagged as adjacent to the player
    /// spawn; returns null when none qualify.
    /// </summary>
    private ProceduralEnemySpawnerZone NextZoneAwayFromPlayerSpawn()
    {
        List<ProceduralEnemySpawnerZone> candidates = new List<ProceduralEnemySpawnerZone>();
        foreach (ProceduralEnemySpawnerZone zone in zoneTable)
        {
            if (zone.HasFreeTile() && !zone.isAdjacentFromPlayerSpawn)
            {
                candidates.Add(zone);
            }
        }

        if (candidates.Count == 0)
        {
            return null;
        }

        return candidates[UnityEngine.Random.Range(0, candidates.Count)];
    }

    /// <summary>
    /// Maps the tileset asset name to a level from 1 to 4; any other name gives 0, which adds
    /// nothing to the enemy cap.
    /// </summary>
    private int getLevel(Room room)
    {
        int levelPrererence = 0;
        switch (room.Tileset.name)
        {
            case "RanchTileset":
                levelPrererence = 1;
                break;

            case "DesertTileset":
                levelPrererence = 2;
                break;

            case "ForestTileset":
                levelPrererence = 3;
                break;

            case "SnowTileset":
                levelPrererence = 4;
                break;
        }

        return levelPrererence;
    }
}
