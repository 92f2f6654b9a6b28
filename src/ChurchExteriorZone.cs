using System;
using System.Collections.Generic;

/// <summary>
/// One of the three fighting zones of the church exterior boss room: the tiles its enemies fight
/// on.
/// </summary>
[Serializable]
public class ChurchExteriorZone
{
    public List<Point> playArea;
}
