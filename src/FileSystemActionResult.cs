/// <summary>
/// Result of a file system action; Succes is 0 and Failed is 1.
/// </summary>
public enum FileSystemActionResult
{
    Succes,
    Failed
}
