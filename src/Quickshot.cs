/*
 * An equipable item with no behaviour of its own.
 */
using UnityEngine;

public class Quickshot : EquipableItem
{
}
