using System;
using UnityEngine;

namespace Utility.Setting
{
    /// <summary>
    /// One named setting of SettingManager. The value is kept as text, so a mode name and a number
    /// are stored alike; read as a number, text that is not one gives 0.
    /// </summary>
    [Serializable]
    public class Setting
    {
        [SerializeField]
        private string name;
        [SerializeField]
        private string value;

        public Setting(string name)
        {
            this.name = name;
        }

        private Setting()
        {
        }

        public string Name
        {
            get { return this.name; }
        }

        public int GetValueAsInt()
        {
            int int_value;
            return int.TryParse(this.value, out int_value) ? int_value : 0;
        }

        public void SetValue(int value)
        {
            this.value = value.ToString();
        }

        public void SetValue(string value)
        {
            this.value = value;
        }
    }
}
