/*
 * Records one tile's position and type, and whether an enemy may be placed on it. It can show the
 * tile in the scene with a marker built from the SpawnGridTile resource. A safe flag overrides
 * everything else; otherwise only FLOOR and FLOOR_BRIDGE tiles without a fire patch are Available,
 * and all other tiles are Blocked. EnableVisualization and DisableVisualization create and destroy
 * the marker, and ToggleVizualization chooses between them by whether a marker already exists.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;

public class ProceduralEnemySpawnerTile
{
    public enum Availablity
    {
        Available,
        Blocked,
        Safe
    }

    /// <summary>
    /// Loaded on first use and then shared by every tile.
    /// </summary>
    static ProceduralEnemySpawnerTileVisualization visualizationPrefab;

    ProceduralEnemySpawnerTileVisualization visualizationInstance;

    public ProceduralEnemySpawnerTile(Point tile, TileType tile_type, bool is_safe, bool is_fire_patch)
    {
        this.Tile = tile;
        this.TileType = tile_type;
        // White unless a caller changes it; a marker copies this color only when it is created.
        this.Color = Color.white;

        if (is_safe)
        {
            AvailabliltyState = Availablity.Safe;
        }
        else
        {
            switch (tile_type)
            {
                case TileType.FLOOR:
                case TileType.FLOOR_BRIDGE:
                    if (is_fire_patch)
                    {
                        // This is a fire patch so we want to block all placements on top of it.
                    }
                    else
                    {
                        AvailabliltyState = Availablity.Available;
                        break;
                    }
                    AvailabliltyState = Availablity.Blocked;
                    break;

                default:
                    AvailabliltyState = Availablity.Blocked;
                    break;
            }
        }
    }

    public Point Tile { get; private set; }

    public TileType TileType { get; private set; }

    public Color Color { get; set; }

    public Availablity AvailabliltyState { get; private set; }

    public void ToggleVizualization()
    {
        if (EnableVisualization() == false)
        {
            DisableVisualization();
        }
    }

    /// <summary>
    /// Returns false when a marker already exists, which ToggleVizualization reads as the signal to
    /// remove it.
    /// </summary>
    public bool EnableVisualization()
    {
        if (visualizationInstance == null)
        {
            if (visualizationPrefab == null)
            {
                visualizationPrefab = Resources.Load<ProceduralEnemySpawnerTileVisualization>("SpawnGridTile");
            }

            visualizationInstance = UnityEngine.Object.Instantiate<ProceduralEnemySpawnerTileVisualization>(visualizationPrefab);
            visualizationInstance.Initialize(this);
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Returns whether a marker was actually destroyed.
    /// </summary>
    public bool DisableVisualization()
    {
        if (visualizationInstance != null)
        {
            UnityEngine.Object.Destroy(visualizationInstance.gameObject);
            visualizationInstance = null;
            return true;
        }

        return false;
    }
}
