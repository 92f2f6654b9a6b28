/*
 * Base for usable equipment: Use runs the subclass's UseInternal and dispatches an ITEM_USE event
 * only when that returns true.
 */
using UnityEngine;

public abstract class ActiveItem : EquipableItem
{
    public virtual bool Use(Player player)
    {
        if (UseInternal(player) == true)
        {
        	new ItemEvent(this, GameEventType.ITEM_USE).Dispatch();
            return true;
        }

        return false;
    }

    protected abstract bool UseInternal(Player player);
}
