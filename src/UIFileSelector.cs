/*
 * Lets the user pick a file through a FileDialog and shows the chosen name in an input field. A
 * click opens at most one dialog at a time, placed under a canvas, and disables the editor's
 * active view. Choosing a file stores its directory and name. Both choosing and cancelling
 * re-enable that view and clear the dialog reference, so the next click opens a new dialog.
 */
using System.IO;
using UI.Dialog;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIFileSelector : UIComponent {

	public InputField fieldPath;
    public Button btnSelect;

    public FileDialog fileDialogPrefab;
    public RectTransform fileDialogParent;

    private FileDialog fileDialogInstance;
    private EditorView activeView;
    private string selectedDirectory;
    private string selectedFileName;

    /// <summary>
    /// Null until a directory is set; otherwise joins the directory and file name with the platform
    /// separator.
    /// </summary>
    public string SelectedPath {
        get {
            if (selectedDirectory == null) {
                return null;
            }

            return selectedDirectory + Path.DirectorySeparatorChar + selectedFileName;
        }
    }

    /// <summary>
    /// Splits a path: "/data/a.txt" becomes "/data" and "a.txt", and only the file name is shown. A
    /// null path leaves the state unchanged.
    /// </summary>
    public void Initialize(string selected_path) {
        if (selected_path == null) {
            return;
        }

        selectedDirectory = Path.GetDirectoryName(selected_path);
        selectedFileName = Path.GetFileName(selected_path);
        fieldPath.text = selectedFileName;
    }

    protected override void Awake() {
        base.Awake();

        // Without an assigned parent, dialogs open under the canvas found from this transform, if
        // there is one.
        if (fileDialogParent == null) {
            Canvas canvas = UIHelper.FindCanvas(transform);

            if (canvas != null) {
                fileDialogParent = canvas.transform as RectTransform;
            }
        }
    }

    protected override void OnEnable() {
        base.OnEnable();

        // The listener is added on enable and removed on disable, so repeated enable cycles do not
        // register it twice.
        btnSelect.onClick.AddListener(SelectFile);
    }

    protected override void OnDisable() {
        btnSelect.onClick.RemoveListener(SelectFile);

        base.OnDisable();
    }

    private void SelectFile() {
        // A click while a dialog is open does nothing.
        if (fileDialogInstance == null) {
            fileDialogInstance = Instantiate(fileDialogPrefab);
            fileDialogInstance.Initialize("Open File", "Open", selectedDirectory, selectedFileName, SelectFileAtPath, DialogCancel);
            fileDialogInstance.transform.SetParent(fileDialogParent);
            // This SetParent call keeps the world position, so localPosition is reset to place the
            // dialog at the parent's origin.
            fileDialogInstance.transform.localPosition = Vector2.zero;
            activeView = RuntimeEditor.Instance.ActiveView;
            activeView.enabled = false;
        }
    }

    private void SelectFileAtPath(string directory, string file_name) {
        selectedDirectory = directory;
        selectedFileName = file_name;
        fieldPath.text = selectedFileName;
        DialogCancel();
    }

    private void DialogCancel() {
        // The view is re-enabled only if it is still the editor's active view, which leaves a view
        // switched in meanwhile untouched.
        if (RuntimeEditor.Instance.ActiveView == activeView) {
	        activeView.enabled = true;
        }
        fileDialogInstance = null;
    }
}
