/*
 * An equipable item that, once equipped, asks the scene's Minimap to rebuild for the current room.
 * It returns true even when no minimap exists.
 */
using System.Collections;

using UnityEngine;

public class Map : EquipableItem
{
    public override bool Equip(PlayerData player_data, EquipableItem currently_equiped_item, int uses)
    {
        Minimap minimap = FindObjectOfType<Minimap>();
        if (minimap != null)
        {
            // The coroutine runs on the minimap component, so its lifetime follows that object.
            minimap.StartCoroutine(UpdateMinimap(minimap));
        }

        return true;
    }

    public override void Unequip()
    {

    }

    private IEnumerator UpdateMinimap(Minimap minimap)
    {
        // Waiting one frame delays map generation until after the equip has completed.
        yield return null;
        minimap.GenerateLevelMap(LevelManager.Instance.CurrentRoom);
    }
}
