/*
 * Lets a selectable control cycle a stored integer setting through the names in modes, showing the
 * current name on a child object called "Text". Start reads and validates the stored index;
 * Increment and Decrement wrap around the array and save the new index.
 */
using System.Collections;
using Utility.Setting;
using UnityEngine;
using UnityEngine.UI;
[RequireComponent(typeof(Selectable))]
public class StringSetting : SettingBehaviourBase {

    public string[] modes = new string[] {
        "Mode1",
        "Mode2",
        "Mode3",
        "Mode4"
    };

    Selectable modeSelector;
    Text modeTitle;
    int currentMode;

    protected override void Start()
    {
        base.Start();

        modeSelector = gameObject.GetComponent<Selectable>();

        modeTitle = gameObject.transform.Find("Text").GetComponent<Text>();
        currentMode = setting.GetValueAsInt();

        // A stored index outside modes, such as 7 with four modes, is reset to 0 and written back.
        if (currentMode < 0 || currentMode >= modes.Length)
        {
            currentMode = 0;
            setting.SetValue(currentMode);
        }
        modeTitle.text = modes[currentMode];
    }

    public override void Increment()
    {
        currentMode++;
        if (currentMode >= modes.Length)
        {
            currentMode = 0;
        }

        StartCoroutine(UpdateSetting());
    }

    public override void Decrement()
    {

        currentMode--;
        if (currentMode < 0)
        {
            currentMode = modes.Length - 1;
        }

        StartCoroutine(UpdateSetting());
    }


    /// <summary>
    /// Updates the label and stored value at once, then re-selects this control one frame later.
    /// </summary>
    IEnumerator UpdateSetting()
    {
        modeTitle.text = modes[currentMode];
        setting.SetValue(currentMode);

        yield return null;

        modeSelector.Select();
    }
}
