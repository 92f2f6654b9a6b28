/*
 * Lets a selectable control step a stored integer setting between minValue and maxValue, showing
 * label followed by the value on a child object called "Text". Unlike a wrapping mode list,
 * stepping stops at either bound.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Utility.Setting
{
    [RequireComponent(typeof(Selectable))]
    public class RangeSetting : SettingBehaviourBase
    {
        public int minValue;
        public int maxValue;
        public string label;

        Selectable selectorButton;
        Text selectorTitle;
        int currentValue;

        protected override void Start()
        {
            base.Start();

            // The stored value is shown as read without clamping; the first Increment or Decrement
            // clamps it.
            currentValue = setting.GetValueAsInt();

            selectorButton = gameObject.GetComponent<Selectable>();
            selectorTitle = gameObject.transform.Find("Text").GetComponent<Text>();

            selectorTitle.text = label + currentValue;
        }

        public override void Increment()
        {
            // Clamped, not wrapped: at maxValue 10 an Increment leaves 10.
            currentValue = Mathf.Min(maxValue, currentValue + 1);

            StartCoroutine(UpdateSetting());
        }

        public override void Decrement()
        {
            currentValue = Mathf.Max(minValue, currentValue - 1);

            StartCoroutine(UpdateSetting());
        }

        IEnumerator UpdateSetting()
        {
            // label and the value are concatenated directly, so a label of "Volume " and 5 shows
            // "Volume 5".
            selectorTitle.text = label + currentValue;
            setting.SetValue(currentValue);

            yield return null;

            selectorButton.Select();
        }
    }
}
