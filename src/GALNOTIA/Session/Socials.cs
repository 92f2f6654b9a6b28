/*
 * Wraps a single read or write of one file as an action object, and keeps player preferences in
 * one static Settings instance. Load asks the user to load settings.bs and deserializes it,
 * falling back to a new Settings when the file is missing or cannot be parsed. Assigning Instance
 * runs Apply, which upgrades old data and pushes language, volumes and bindings to their systems
 * once audio is ready. The static setters only mark the shared isDirty flag, and Save writes
 * through the user only when it is set. The variable table is written as an array of key/value
 * pairs through the custom serializer hooks.
 */
using System.Collections.Generic;
using Utility.JSON;
using System.Reflection;
using Utility.Audio;
using UnityEngine.Events;
using InControl;
using System;

namespace GALNOTIA.Session
{
    public class DefaultFileSystemRead : FileSystemActionBase
    {
        public DefaultFileSystemRead(string file_name, string directory) : base(FileSystemAction.Read, file_name, directory) { }

        public override bool Execute()
        {
            // The path is joined with "/". When the file is missing, Execute returns false and
            // leaves Data untouched.
            var path = this.Directory + "/" + this.FileName;
            if (System.IO.File.Exists(path))
            {
                this.Data = System.IO.File.ReadAllBytes(this.Directory + "/" + this.FileName);
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    public class DefaultFileSystemWrite : FileSystemActionBase
    {
        public DefaultFileSystemWrite(string file_name, string directory, byte[] data) : base(FileSystemAction.Write, file_name, directory)
        {
            this.Data = data;
        }

        public override bool Execute()
        {
            // Overwrites any existing file. It always returns true, and a failed write throws
            // instead.
            System.IO.File.WriteAllBytes(this.Directory + "/" + this.FileName, this.Data);
            return true;
        }
    }

    public abstract class FileSystemActionBase
    {
        private string fileName;
        private string directory;

        public FileSystemActionBase(FileSystemAction action, string file_name, string directory)
        {
            this.Action = action;
            this.FileName = file_name;
            this.Directory = directory;
        }

        public string FileName { get; private set; }

        public string Directory { get; private set; }

        public string Path { get; private set; }

        public FileSystemActionResult Result { get; protected set; }

        public string ResultMessage { get; protected set; }

        public byte[] Data { get; protected set; }

        internal FileSystemAction Action { get; private set; }

        /// <summary>
        /// Replaces Data as well, so a call without data clears it to null.
        /// </summary>
        internal void SetResult(FileSystemActionResult result, byte[] data = null)
        {
            this.Result = result;
            this.Data = data;
        }

        public abstract bool Execute();
    }

    public abstract class SwitchFileSystemAction : FileSystemActionBase
    {
        /// <summary>
        /// Directory is empty for these actions, so only the file name and Size are carried.
        /// </summary>
        public SwitchFileSystemAction(string file_name, long size) : base(FileSystemAction.Read, file_name, string.Empty)
        {
            this.Size = size;
        }

        public SwitchFileSystemAction(string file_name, byte[] data, long size) : base(FileSystemAction.Write, file_name, string.Empty)
        {
            this.Data = data;
            this.Size = size;
        }

        public long Size { get; private set; }
    }

    [Serializable]
    public class Settings : ICustomSerializer
    {
        /// <summary>
        /// Members have explicit values from 1000, and saved files store these numbers as ints.
        /// Renumbering a member would attach old saved values to a different key.
        /// </summary>
        public enum VariableKey
        {
            BATTLE_TYPE = 1000,
            BATTLE_TIMER = 1001,
            BATTLE_HEALTH = 1002,
            BATTLE_ROOM = 1003,
            BATTLE_LAST_MAN_STANDING_ROUNDS = 1004,
            BATTLE_DEATH_MATCH_FRAGS = 1005,
            BATTLE_CPU = 1006,
        }

        /// <summary>
        /// The name under which Load reads and i_Save writes the settings through the user.
        /// </summary>
        public const string FILENAME = "settings.bs";

        private static Settings instance;
        /// <summary>
        /// Shared by all the static setters, which set it on a real change; Save clears it.
        /// </summary>
        private static bool isDirty;

        [UnityEngine.SerializeField]
        internal int version;
        [UnityEngine.SerializeField]
        internal string language;
        [UnityEngine.SerializeField]
        internal float musicVolume = 0.7f;
        [UnityEngine.SerializeField]
        internal float ambienceVolume = 0.6f;
        [UnityEngine.SerializeField]
        internal float sfxVolume = 0.6f;

        [UnityEngine.SerializeField]
        private Key bombKey = Key.Space;
        [UnityEngine.SerializeField]
        private Key specialKey = Key.S;
        [UnityEngine.SerializeField]
        private Key abilityKey = Key.D;
        [UnityEngine.SerializeField]
        private Key consumableKey = Key.F;
        /// <summary>
        /// The order is up, left, down, right, and i_HasDefaultKeys checks indices 0 to 3 in that
        /// order.
        /// </summary>
        [UnityEngine.SerializeField]
        private Key[] movementKeys = { Key.UpArrow, Key.LeftArrow, Key.DownArrow, Key.RightArrow };
        [UnityEngine.SerializeField]
        private Key[] timerKeys = { Key.PadPlus, Key.PadMinus };

        [JSONCustomSerializeField]
        internal Dictionary<VariableKey, object> variableTable;

        [Serializable]
        internal struct Variable
        {
            [UnityEngine.SerializeField]
            internal int key;
            [JSONSerializeWithType]
            internal object value;
        }

        [NonSerialized]
        private IUser user;

        /// <summary>
        /// Returns true only when the table changed, and the static SetVariable uses that to mark
        /// the settings dirty. For example, setting BATTLE_TIMER to 60 when it already holds 60
        /// returns false. Equality is checked on the boxed values, so an int 60 and a long 60 count
        /// as different.
        /// </summary>
        public bool i_SetVariable(VariableKey key, object value)
        {
            if (this.variableTable == null)
            {
                this.variableTable = new Dictionary<VariableKey, object>();
            }
            
            object found_value;
            if(this.variableTable.TryGetValue(key, out found_value))
            {
                if (value.Equals(found_value))
                {
                    return false; // no need to update if the value is equals
                }
                this.variableTable[key] = value;
            }
            else
            {
                this.variableTable.Add(key, value);
            }

            return true;
        }

        public T i_GetVariable<T>(VariableKey key, T default_value)
        {
            if (this.variableTable == null)
            {
                return default_value;
            }
            object found_value;
            if (this.variableTable.TryGetValue(key, out found_value))
            {
                // This is an unboxing cast, so T must match the stored type exactly. Asking for a
                // float when an int was stored throws InvalidCastException.
                return (T)found_value;
            }
            return default_value;
        }

        public bool i_HasDefaultKeys()
        {
            // Indexes the arrays directly, so movementKeys needs at least four entries and
            // timerKeys at least two.
            return this.bombKey == Key.Space &&
                   this.specialKey == Key.S &&
                   this.abilityKey == Key.D &&
                   this.movementKeys[0] == Key.UpArrow &&
                   this.movementKeys[1] == Key.LeftArrow &&
                   this.movementKeys[2] == Key.DownArrow &&
                   this.movementKeys[3] == Key.RightArrow &&
                   this.timerKeys[0] == Key.PadPlus &&
                   this.timerKeys[1] == Key.PadMinus &&
                   this.consumableKey == Key.F;
        }

        public void i_RestoreDefaultKeys()
        {
            this.bombKey = Key.Space;
            this.specialKey = Key.S;
            this.abilityKey = Key.D;
            this.consumableKey = Key.F;
            // Fresh arrays are created, so arrays handed out earlier by the MovementKeys and
            // TimerKeys getters keep their old contents.
            this.movementKeys = new Key[] { Key.UpArrow, Key.LeftArrow, Key.DownArrow, Key.RightArrow };
            this.timerKeys = new Key[] { Key.PadPlus, Key.PadMinus };
        }

        private void i_Save()
        {
            if (null != this.user)
            {
                var writer = new JSONWriter(true);
                writer.Serialize(this);

                // The result is ignored; OnSaveResult does nothing with it.
                this.user.SaveJSON(FILENAME, writer.Text, this.OnSaveResult);
            }

            // This runs even when no user is attached and nothing was written above.
            Session.SaveSettings(this);
        }

        private void OnSaveResult(StorageActionResult result)
        {
        }

        public void SerializeField(FieldInfo field_info, JSONWriter writer)
        {
            // A null or empty table writes nothing, so the JSON has no variableTable entry at all.
            if (null != this.variableTable && 0 < this.variableTable.Count)
            {
                var vars = new Variable[this.variableTable.Count];
                int copyIndex = 0;
                // The array follows the dictionary's enumeration order, and each key is stored as
                // its int value.
                var it = this.variableTable.GetEnumerator();
                while (it.MoveNext())
                {
                    var item = it.Current;

                    var variable = new Variable();
                    variable = new Variable();
                    variable.key = (int)item.Key;
                    variable.value = item.Value;

                    vars[copyIndex++] = variable;
                }
                writer.SerializeField(vars, "variableTable");
            }
        }

        public void DeserializeField(FieldInfo field_info, JSONReader reader)
        {
            // Rebuilds the table from scratch. If the array holds the same key twice,
            // Dictionary.Add throws.
            var vars = reader.DeserializeField(typeof(Variable[])) as Variable[];
            if(null == this.variableTable)
            {
                this.variableTable = new Dictionary<VariableKey, object>();
            }
            else
            {
                this.variableTable.Clear();
            }

            for (int v = 0; v < vars.Length; v++)
            {
                var variable = vars[v];
                this.variableTable.Add((VariableKey)variable.key, variable.value);
            }
        }

        // SETTINGS

        public static Settings Instance { get { return instance; } internal set {
            // Only a different reference triggers Apply; assigning the same instance again does
            // not re-apply it.
            if(instance != value) {
                instance = value;
                Apply();
            }
        } }

        /// <summary>
        /// The static accessors below all dereference instance and throw while it is null, which is
        /// the state until Load's callback has run.
        /// </summary>
        public static bool IsInitialized { get { return instance != null; } }

        public static bool IsWaitingForApply { get; private set; }

        public static string Language {
            get { return instance.language; }
            set {
                if (value != instance.language) {
                    // The stored language is read back from the localization manager after
                    // assigning it, so the saved value follows whatever the manager accepted.
                    I2.Loc.LocalizationManager.CurrentLanguage = value;
                    instance.language = I2.Loc.LocalizationManager.CurrentLanguage;
                    isDirty = true;
                }
            }
        }

        public static float MusicVolume {
            get { return instance.musicVolume; }
            set {
                // The float comparison is exact. When audio is not ready, the new value is still
                // stored, and Apply pushes it to audio later.
                if(value != instance.musicVolume) {
                    instance.musicVolume = value;
                    if (AudioManager.ItIsInitialized) {
                        AudioManager.Instance.SetVolumeLinear(AudioChannelID.Music, value);
                    }
                    isDirty = true;
                }
            }
        }
        public static float AmbienceVolume {
            get { return instance.ambienceVolume; }
            set {
                if(value != instance.ambienceVolume) {
                    instance.ambienceVolume = value;
                    if (AudioManager.ItIsInitialized) {
                        AudioManager.Instance.SetVolumeLinear(AudioChannelID.Ambience, value);
                    }
                    isDirty = true;
                }
            }
        }
        public static float SfxVolume {
            get { return instance.sfxVolume; }
            set {
                if(value != instance.sfxVolume) {
                    instance.sfxVolume = value;
                    if (AudioManager.ItIsInitialized) {
                        AudioManager.Instance.SetVolumeLinear(AudioChannelID.SFX, value);
                    }
                    isDirty = true;
                }
            }
        }

        public static void SetVariable(VariableKey key, object value)
        {
            // i_SetVariable always runs first, and the OR keeps an earlier pending change from
            // being cleared by an unchanged value.
            isDirty = instance.i_SetVariable(key, value) || isDirty;
        }

        public static T GetVariable<T>(VariableKey key, T default_value)
        {
            return instance.i_GetVariable<T>(key, default_value);
        }

        public static Key BombKey {
            get { return instance.bombKey; }
            set {
                if (instance.bombKey != value) {
                    instance.bombKey = value;
                    isDirty = true;
                }
            }
        }
        public static Key SpecialKey {
            get { return instance.specialKey; }
            set {
                if (instance.specialKey != value) {
                    instance.specialKey = value;
                    isDirty = true;
                }
            }
        }

        public static Key AbilityKey {
            get { return instance.abilityKey; }
            set {
                if (instance.abilityKey != value) {
                    instance.abilityKey = value;
                    isDirty = true;
                }
            }
        }

        public static Key ConsumableKey {
            get { return instance.consumableKey; }
            set {
                if (instance.consumableKey != value) { }
                instance.consumableKey = value;
                isDirty = true;
            }
        }

        public static Key[] MovementKeys {
            get { return instance.movementKeys; }
            set {
                if (KeyArrayHasNewValues(instance.movementKeys, value))
                {
                    // The caller's array reference is stored as is, not copied.
                    instance.movementKeys = value;
                    isDirty = true;
                }
            }
        }
        public static Key[] TimerKeys {
            get { return instance.timerKeys; }
            set {
                if (KeyArrayHasNewValues(instance.timerKeys, value))
                {
                    instance.timerKeys = value;
                    isDirty = true;
                }
            }
        }

        public static bool HasDefaultKeys {
            get { return instance.i_HasDefaultKeys(); }
        }

        public static void RestoreDefaultKeys()
        {
            // This sets isDirty, so Save writes the restored bindings.
            instance.i_RestoreDefaultKeys();
            isDirty = true;
        }

        /// <summary>
        /// Compares only up to the shorter length. For example, updating a 4-key array with a 5-key
        /// array whose first four keys match returns false, and the setter keeps the old array.
        /// </summary>
        private static bool KeyArrayHasNewValues(Key[] current, Key[] update)
        {
            for(int k = 0; k < current.Length && k < update.Length; k++)
            {
                if (current[k] != update[k])
                {
                    return true;
                }
            }
            return false;
        }

        public static void Load(IUser user, UnityEngine.Events.UnityAction callback)
        {
            // The lambda runs whenever the user invokes the callback; DefaultUser invokes it
            // before LoadJSON returns.
            user.LoadJSON(FILENAME, (StorageActionResult result) => {
                if (result.Succes)
                {
                    try
                    {
                        // A corrupt file only logs a warning, and defaults are used so Load still
                        // completes.
                        Settings.Instance = new JSONReader().Deserialize<Settings>(result.GetDataAsNoneEncodedString());
                    }
                    catch(Exception e)
                    {
                        UnityEngine.Debug.LogWarning("Unable to load player settings: " + e.Message);
                        Settings.Instance = new Settings();
                    }
                }
                else
                {
                    Settings.Instance = new Settings();
                }
                // The user is attached after Instance is assigned, so Apply has already run
                // without it. Saving through the user works only from here on.
                Settings.Instance.user = user;

                if (callback != null)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// The version upgrade runs on every call, even when audio is not ready and the rest of the
        /// apply is deferred.
        /// </summary>
        public static void Apply()
        {
            // UPDATE VERSIONED SETTINGS

            if (instance.version < 1)
            {
                // A new Settings also has version 0, so it passes through here; its bindings are
                // already the defaults.
                instance.i_RestoreDefaultKeys();
            }

            // APPLY SETTINGS

            instance.version = 1;
            // When audio is not ready, nothing below is applied. IsWaitingForApply tells callers
            // that Apply has to be called again later.
            if (Utility.Audio.AudioManager.ItIsInitialized)
            {
                var current_language = I2.Loc.LocalizationManager.CurrentLanguage;
                var apply_language = instance.language;
                // A null or empty saved language leaves the current localization language in
                // place.
                if(!string.IsNullOrEmpty(apply_language))
                {
                    I2.Loc.LocalizationManager.CurrentLanguage = apply_language;
                }

                Utility.Audio.AudioManager.Instance.SetVolumeLinear(AudioChannelID.Music, instance.musicVolume);
                Utility.Audio.AudioManager.Instance.SetVolumeLinear(AudioChannelID.Ambience, instance.ambienceVolume);
                Utility.Audio.AudioManager.Instance.SetVolumeLinear(AudioChannelID.SFX, instance.sfxVolume);
                // Input bindings are refreshed last, after the key fields may have been reset
                // above.
                InControlDeviceManager.UpdateDefaultActionSetBindings();
                IsWaitingForApply = false;
            }
            else
            {
                IsWaitingForApply = true;
            }
        }

        public static void Save()
        {
            if(isDirty && instance != null)
            {
                instance.i_Save();
            }
            // The flag is cleared even when instance is null, so any pending change is dropped.
            isDirty = false;
        }
    }
}
