using System;

/// <summary>
/// A profile's enemy defeats by enemy type and kills by weapon type.
/// </summary>
[Serializable]
public class Stats_Enemies : GALNOTIA.Session.EnemyStatistics
{
}
