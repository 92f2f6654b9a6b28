/*
 * Serves as the base for the editor panels. Each view keeps a settings object holding open and
 * save directories and persists it as JSON in the application's persistent data folder, in a file
 * named after the concrete class. Views build their UI from field groups parented to themselves.
 * Subclasses supply level or room instances, react to activation with a grid and to deactivation,
 * and convert their content to and from JSON.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.IO;
using Utility.JSON;
using Utility.Memory;

public abstract class EditorView : MonoBehaviour {
    public EditorState State { get; private set; }
    public EditorViewContainer Container { get; set; }
    public string SaveFileName { get; private set; }

    public ChangeViewEvent onChangeView;

    protected virtual void Awake() {
        onChangeView = new ChangeViewEvent();
    }

    public string GetOpenDirectory() {
        return this.State.GetValue<string>("open_directory");
    }

    public void SetOpenDirectory(string directory) {
        this.State.SetValue<string>("open_directory", directory);
    }

    public void SetSavePath(string directory, string file_name) {
        this.State.SetValue<string>("save_directory", directory);
        this.SaveFileName = file_name;
    }

    public string GetSaveDirectory() {
        return this.State.GetValue<string>("save_directory");
    }

    public void LoadState() {
        // One settings file per concrete view type, such as BuildingEditor.settings; a missing
        // file yields a fresh state, so LoadState has to run before the getters and setters that
        // read State.
        string path = Application.persistentDataPath + '/' + this.GetType().Name + ".settings";
        if(File.Exists(path)) {
            JSONReader reader = new JSONReader();
            this.State = reader.Deserialize<EditorState>(File.ReadAllText(path));
        }
        else {
            this.State = new EditorState();
        }
    }

    public void SaveState() {
        // Nothing is written while the state is empty, so any settings file already on disk stays
        // unchanged.
        if(this.State.IsEmpty) {
            return;
        }
        JSONWriter writer = new JSONWriter(true);
        writer.Serialize(this.State);
        File.WriteAllText(Application.persistentDataPath + '/' + this.GetType().Name + ".settings", writer.Text);
    }

    protected T AddFieldGroup<T>(string header) where T : FieldGroup {
        // The group lives on a new GameObject parented without keeping world position so it fits
        // the view's layout; a LayoutElement is added when the group type lacks one.
        T fieldGroup = new GameObject().AddComponent<T>();
        fieldGroup.Header = header;
        fieldGroup.transform.SetParent(this.transform, false);

        LayoutElement fieldGroupLayout = fieldGroup.GetComponent<LayoutElement>();
        if(fieldGroupLayout == null) {
            fieldGroupLayout = fieldGroup.gameObject.AddComponent<LayoutElement>();
        }

        return fieldGroup;
    }

    public abstract Level GetLevelInstance();
    public abstract Room GetRoomInstance();
    public abstract void Activate(Grid grid);
    public abstract void Deactivate();
    public abstract string Serialize();
    public abstract void Deserialize(string json);

    public class ChangeViewEvent : UnityEvent<System.Type, string> { }
}
