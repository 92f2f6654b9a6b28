/*
 * Stores the design settings of a procedurally generated level and hands them, with the seed, to
 * ProceduralLevelGenerator when a level is instantiated. The settings are ranges for totals,
 * items, buildings, paths, crates and silver chests, plus room data, a connection chance and first
 * or final flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Procedural level generator.
/// </summary>
[Serializable]
public class LevelSetPiece : LevelTechnique
{
    [Serializable]
    public struct RoomData
    {
        public RoomType type;
        public RoomSize size;
        public int count;
    }

    /// <summary>
    /// Each range is a Point handed unchanged to ProceduralLevelGenerator.
    /// </summary>
    [SerializeField] public Point totalRange = null;
    [SerializeField] public Point itemRange = null;
    [SerializeField] public Point buildingRange = null;
    [SerializeField] public Point pathRange = null;
    [SerializeField] public Point crateRange = null;
    [SerializeField] public Point silverChestRange = null;
    [SerializeField] public bool firstLevel = false;
    [SerializeField] public bool finalLevel = false;
    [SerializeField] public string level;
    [SerializeField] public float connectionChance;
    
    /// <summary>
    /// Room types, sizes and counts, handed to the generator as they are.
    /// </summary>
    [SerializeField]
    public List<RoomData> roomData;

    public LevelSetPiece()
    {
    }

    public LevelSetPiece(Point total, Point item, Point building, Point path, Point crate, Point silver_chest, bool first, bool final, string level, float connection_chance)
    {        
        totalRange = total;
        itemRange = item;
        buildingRange = building;
        pathRange = path;
        crateRange = crate;
        silverChestRange = silver_chest;
        firstLevel = first;
        finalLevel = final;
        this.level = level;
        connectionChance = connection_chance;
    }
    

    protected override Level InternalInstantiateLevel(int seed)
    {
        // All settings are passed as given. After generation, the generator's own Seed value is
        // logged as a warning.
        ProceduralLevelGenerator procLevelGen = new ProceduralLevelGenerator(level, roomData, totalRange, itemRange, buildingRange, pathRange, crateRange, silverChestRange, connectionChance, firstLevel, finalLevel, seed);
        Level levelReturn = procLevelGen.generateLevel();
        Debug.LogWarning("seed : " + procLevelGen.Seed);
        return levelReturn;
    }
}
