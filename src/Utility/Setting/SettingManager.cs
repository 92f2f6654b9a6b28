using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Utility.JSON;

namespace Utility.Setting
{
    /// <summary>
    /// The game's named settings (the battle rounds, the menu selectors' choices), read from
    /// persistentDataPath/game.settings when first used and written back by Save. A setting that
    /// was never set reads as 0.
    /// </summary>
    public class SettingManager
    {
        public const string FILENAME = "game.settings";

        private static SettingManager instance;

        private List<Setting> settingTable;

        private SettingManager()
        {
            this.settingTable = new List<Setting>();
            string path = FilePath;
            if (File.Exists(path))
            {
                try
                {
                    this.settingTable = new JSONReader().Deserialize<List<Setting>>(File.ReadAllText(path)) ?? new List<Setting>();
                }
                catch (Exception e)
                {
                    Debug.LogWarning("Unable to load settings: " + e.Message);
                }
            }
        }

        public static SettingManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SettingManager();
                }
                return instance;
            }
        }

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, FILENAME); }
        }

        /// <summary>
        /// The setting of that name; an unknown name adds it.
        /// </summary>
        public Setting GetSetting(string setting_name)
        {
            foreach (Setting setting in this.settingTable)
            {
                if (setting.Name == setting_name)
                {
                    return setting;
                }
            }

            var new_setting = new Setting(setting_name);
            this.settingTable.Add(new_setting);
            return new_setting;
        }

        public void Save()
        {
            var writer = new JSONWriter(true);
            writer.Serialize(this.settingTable);
            File.WriteAllText(FilePath, writer.Text);
        }
    }
}
