/*
 * Closes the generic StringSerializedEnum over EnemyType as a concrete class, adding nothing.
 */
using Utility.Serialization;

/// <summary>
/// Needed so that fields of this type can be serialized.
/// </summary>
[System.Serializable]
public class StringSerializedEnemyType : StringSerializedEnum<EnemyType>
{ }
