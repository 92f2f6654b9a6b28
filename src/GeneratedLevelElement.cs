using UnityEngine;

/// <summary>
/// One tile of the prototype layout (TestProceduralLevelGenerator): its room type name, its grid
/// position and which of its four connectors are still open. Every connector starts open.
/// </summary>
public class GeneratedLevelElement : MonoBehaviour
{
    public string type;
    public Vector2 position;
    public bool[] connectors = new bool[] { true, true, true, true };
}
