using UnityEngine;

/// <summary>
/// A tileset whose rooms also show one hand-made piece of scenery (intro and boss rooms). The
/// piece is instantiated when the room is generated.
/// </summary>
public class SetPieceTileset : Tileset
{
    public GameObject setPiecePrefab;

    public GameObject SetPieceInstance { get; private set; }

    /// <summary>
    /// Creates the piece unless one already stands. A piece lost with its scene is created anew.
    /// </summary>
    public void InstantiateSetPiece()
    {
        if (setPiecePrefab != null && SetPieceInstance == null)
        {
            SetPieceInstance = Instantiate(setPiecePrefab);
        }
    }

    public void DestroySetPiece()
    {
        if (SetPieceInstance != null)
        {
            Destroy(SetPieceInstance);
        }

        SetPieceInstance = null;
    }
}
