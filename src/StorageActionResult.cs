/*
 * Carries the outcome of a storage load or save: the full path, a success flag and, for a
 * successful load, the file bytes.
 */
using UnityEngine.Events;

public class StorageActionResult {
    public StorageActionResult(string filename, bool succes, byte[] data = null) {
        this.Filename = filename;
        this.Succes = succes;
        this.Data = data;
    }
    public string Filename { get; private set; }
    public bool Succes { get; private set; }
    public byte[] Data { get; private set; }
    public string GetDataAsNoneEncodedString() { return GALNOTIA.Encoding.NoEncoding.GetString(this.Data); }
}
