/*
 * Asks for a file path and writes a given text to that path under the application data folder.
 * SaveFile(string) shows the panel and keeps the text. The button then writes the text and hides
 * the panel again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class SaveFileUI : MonoBehaviour
{
  private InputField pathField;
  private Button saveButton;

  private string fileContent;

  // -----------------------------------------------------------------------

  private void Awake()
  {
    this.pathField = GetComponentInChildren<InputField>();
    this.saveButton = GetComponentInChildren<Button>();
    this.gameObject.SetActive(false);
  }

  // -----------------------------------------------------------------------

  public void SaveFile(string content)
  {
    this.gameObject.SetActive(true);
    this.fileContent = content;

    // A new event replaces the button's listeners, so a press writes only the latest content.
    Button.ButtonClickedEvent event_clean = new Button.ButtonClickedEvent();
    event_clean.AddListener(this.SaveFile);

    this.saveButton.onClick = event_clean;
  }

  // -----------------------------------------------------------------------

  private void SaveFile()
  {
    // The typed path is appended to Application.dataPath; File.WriteAllText overwrites an existing
    // file.
    string filePath = Application.dataPath + "/" + this.pathField.text;
    Debug.Log("Saving file: " + filePath);
    File.WriteAllText(filePath, this.fileContent);

    this.saveButton.onClick = null;
    this.gameObject.SetActive(false);
  }
}
