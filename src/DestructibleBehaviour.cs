using UnityEngine;

/// <summary>
/// Marks an object as a destructible block, so effects that only fit blocks (DestructibleFall)
/// can require it.
/// </summary>
public class DestructibleBehaviour : MonoBehaviour
{
}
