using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI.Dialog
{
    /// <summary>
    /// A window that browses the folders of this machine and picks a folder and a file name in it.
    /// It is used as a prefab: the widgets are built in Awake unless the prefab already holds them.
    /// Confirming or cancelling destroys the dialog.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(Image))]
    [RequireComponent(typeof(VerticalLayoutGroup))]
    public class FileDialog : MonoBehaviour
    {
        public Text title;
        public InputField inputDirectory;
        public RectTransform entryContainer;
        public InputField inputFileName;
        public Button buttonOk;
        public Button buttonCancel;

        private UnityAction<string, string> callback;
        private UnityAction dialogCancel;

        /// <summary>
        /// Raised when the dialog is destroyed, whether it was confirmed or cancelled.
        /// </summary>
        public UnityEvent OnDestroyed { get; private set; }

        private void Awake()
        {
            OnDestroyed = new UnityEvent();

            if (buttonOk == null)
            {
                Build();
            }

            buttonOk.onClick.AddListener(OnOk);
            buttonCancel.onClick.AddListener(OnCancel);
            inputDirectory.onEndEdit.AddListener(ShowDirectory);
        }

        private void OnDestroy()
        {
            OnDestroyed.Invoke();
            OnDestroyed.RemoveAllListeners();
        }

        /// <summary>
        /// A null or missing directory opens the working directory. The callback gets the chosen
        /// directory (relative to the working directory when it lies inside it) and file name; the
        /// file name is null when none was typed or picked, which means the directory itself was
        /// chosen.
        /// </summary>
        public void Initialize(string dialog_title, string dialog_ok_text, string current_directory, string current_file_name, UnityAction<string, string> callback, UnityAction dialog_cancel)
        {
            this.callback = callback;
            this.dialogCancel = dialog_cancel;

            title.text = dialog_title;
            buttonOk.GetComponentInChildren<Text>().text = dialog_ok_text;
            inputFileName.text = current_file_name;

            if (string.IsNullOrEmpty(current_directory) || !Directory.Exists(current_directory))
            {
                current_directory = Directory.GetCurrentDirectory();
            }
            ShowDirectory(current_directory);
        }

        /// <summary>
        /// Lists the parent folder, the sub folders and the files of the directory. A folder entry
        /// opens that folder and a file entry takes its name.
        /// </summary>
        private void ShowDirectory(string directory)
        {
            if (!Directory.Exists(directory))
            {
                return;
            }
            directory = Path.GetFullPath(directory);
            inputDirectory.text = directory;

            for (int i = entryContainer.childCount - 1; i >= 0; --i)
            {
                Destroy(entryContainer.GetChild(i).gameObject);
            }

            DirectoryInfo parent = Directory.GetParent(directory);
            if (parent != null)
            {
                AddEntry("..", () => ShowDirectory(parent.FullName));
            }
            foreach (string sub_directory in Directory.GetDirectories(directory))
            {
                string path = sub_directory;
                AddEntry(Path.GetFileName(path) + Path.DirectorySeparatorChar, () => ShowDirectory(path));
            }
            foreach (string file in Directory.GetFiles(directory))
            {
                string file_name = Path.GetFileName(file);
                AddEntry(file_name, () => inputFileName.text = file_name);
            }
        }

        private void AddEntry(string text, UnityAction on_click)
        {
            Button entry = UIComponentFactory.Instance.InstantiateItem(text, entryContainer);
            entry.onClick.AddListener(on_click);
        }

        /// <summary>
        /// Does nothing while the directory field names no existing folder.
        /// </summary>
        private void OnOk()
        {
            string directory = inputDirectory.text;
            if (!Directory.Exists(directory))
            {
                Debug.LogWarning("Directory does not exist: " + directory);
                return;
            }
            string file_name = string.IsNullOrEmpty(inputFileName.text) ? null : inputFileName.text;

            // A folder inside the working directory is given relative to it, as the readers of
            // the Data folder and of Assets/Resources expect.
            string relative_directory = Path.GetRelativePath(Directory.GetCurrentDirectory(), directory);
            if (!relative_directory.StartsWith("..") && !Path.IsPathRooted(relative_directory))
            {
                directory = relative_directory;
            }

            Destroy(gameObject);
            if (callback != null)
            {
                callback(directory, file_name);
            }
        }

        private void OnCancel()
        {
            Destroy(gameObject);
            if (dialogCancel != null)
            {
                dialogCancel();
            }
        }

        /// <summary>
        /// Title, directory field, entry list, file name field, then the OK and Cancel buttons, top
        /// to bottom.
        /// </summary>
        private void Build()
        {
            UIComponentFactory factory = UIComponentFactory.Instance;

            GetComponent<Image>().color = new Color32(100, 100, 255, 255);
            ((RectTransform)transform).sizeDelta = new Vector2(640, 480);
            VerticalLayoutGroup layout_group = GetComponent<VerticalLayoutGroup>();
            layout_group.childForceExpandWidth = true;
            layout_group.childForceExpandHeight = false;

            title = factory.InstantiateText("File", transform);
            title.color = Color.white;
            UIHelper.AddVerticalLayoutElement(title.gameObject);

            inputDirectory = factory.InstantiateInputField(transform);
            UIHelper.AddVerticalLayoutElement(inputDirectory.gameObject);

            GameObject entry_list = new GameObject("Entries");
            entry_list.AddComponent<VerticalLayoutGroup>().childForceExpandHeight = false;
            entryContainer = entry_list.GetComponent<RectTransform>();
            entryContainer.SetParent(transform, false);
            entry_list.AddComponent<LayoutElement>().flexibleHeight = 1;

            inputFileName = factory.InstantiateInputField(transform);
            UIHelper.AddVerticalLayoutElement(inputFileName.gameObject);

            buttonOk = factory.InstantiateButton("OK", transform);
            UIHelper.AddVerticalLayoutElement(buttonOk.gameObject);

            buttonCancel = factory.InstantiateButton("Cancel", transform);
            UIHelper.AddVerticalLayoutElement(buttonCancel.gameObject);
        }
    }
}
