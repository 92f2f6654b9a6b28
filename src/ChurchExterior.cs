using UnityEngine;

/// <summary>
/// The church exterior boss room, split into a left, a middle and a right zone.
/// </summary>
public class ChurchExterior : MonoBehaviour
{
    public ChurchExteriorZone zoneLeft;
    public ChurchExteriorZone zoneMiddle;
    public ChurchExteriorZone zoneRight;
}
