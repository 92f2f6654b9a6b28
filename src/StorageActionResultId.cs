/// <summary>
/// Result of a storage action; Succes is 0, so a default value reads as Succes.
/// </summary>
public enum StorageActionResultId
{
    Succes,
    Failed
}
