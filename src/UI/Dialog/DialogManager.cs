using UnityEngine;
using UnityEngine.Events;

namespace UI.Dialog
{
    /// <summary>
    /// A plain lazily created singleton that opens the editor's dialogs next to the runtime editor.
    /// </summary>
    public class DialogManager
    {
        private static DialogManager instance;

        /// <summary>
        /// Creates an instance of DialogManager.
        /// </summary>
        private DialogManager()
        {
        }

        public static DialogManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DialogManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// Opens a copy of the runtime editor's file dialog, with no file name filled in, beside the
        /// editor. The caller keeps its own state: it disables and re-enables itself in the
        /// callbacks. dialog_cancel may be null.
        /// </summary>
        public void OpenFileDialog(string dialog_title, string dialog_ok_text, string current_directory, UnityAction<string, string> callback, UnityAction dialog_cancel)
        {
            RuntimeEditor editor = RuntimeEditor.Instance;
            FileDialog dialog = Object.Instantiate<FileDialog>(editor.fileDialog);

            dialog.Initialize(dialog_title, dialog_ok_text, current_directory, null, callback, dialog_cancel);
            dialog.transform.SetParent(editor.transform.parent, false);
            dialog.transform.localPosition = Vector2.zero;
        }
    }
}
