/*
 * Names the two kinds of file access: reading and writing.
 */
namespace GALNOTIA.Session {
    public enum FileSystemAction {
        Read,
        Write,
    }
}
