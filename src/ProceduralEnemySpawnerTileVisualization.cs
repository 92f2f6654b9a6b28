/*
 * Marker placed at a spawn tile's position and tinted with its color, showing a blocked or safe
 * icon; available tiles hide the icon.
 */
using UnityEngine;

public class ProceduralEnemySpawnerTileVisualization : MonoBehaviour
{
    public SpriteRenderer colorRenderer;
    public SpriteRenderer iconRenderer;
    public Sprite blockedIcon;
    public Sprite safeIcon;

    public void Initialize(ProceduralEnemySpawnerTile tile)
    {
        transform.position = tile.Tile;
        colorRenderer.color = tile.Color;

        switch (tile.AvailabliltyState)
        {
            case ProceduralEnemySpawnerTile.Availablity.Blocked:
                iconRenderer.sprite = blockedIcon;
                break;

            case ProceduralEnemySpawnerTile.Availablity.Safe:
                iconRenderer.sprite = safeIcon;
                break;

            default:
                // Available tiles have no icon, so the icon renderer is switched off instead.
                iconRenderer.enabled = false;
                break;
        }
    }
}
