/*
 * A concrete Pickup with no changes, so its sprite comes from the base class's child search.
 */
using UnityEngine;

public class NonBombPickup : Pickup
{
}
