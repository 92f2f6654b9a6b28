/*
 * Holds a string-keyed table of values of any type, created on the first SetValue. It is written
 * to and read from JSON through the ICustomSerializer hooks. On writing, the table is flattened
 * into an array of StateValue id/value pairs, and each value is wrapped in
 * JSONSerializableBase<object>. Reading rebuilds the dictionary from that array, replacing
 * whatever was there.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;
using Utility.JSON;

[Serializable]
public class EditorState : ICustomSerializer {
    [JSONCustomSerializeField]
    private Dictionary<String, object> stateValueTable;

    /// <summary>
    /// True both when nothing was ever set and when the table exists but holds no entries.
    /// </summary>
    public      bool            IsEmpty         {get {return stateValueTable == null || stateValueTable.Count == 0;}}

    /// <summary>
    /// Does a value exist with the given ID.
    /// </summary>
    public bool HasValue(String id) {
        return stateValueTable != null && stateValueTable.ContainsKey(id);
    }

    /// <summary>
    /// Set the value found for the id given.
    /// </summary>
    public void SetValue<T>(String id, T value) {
        // The table is allocated on the first write only, so reads must allow for it being null.
        if(stateValueTable == null) {
            stateValueTable = new Dictionary<String, object>();
        }

        // An existing id is overwritten rather than added again, so repeated writes to one id
        // never throw.
        if(stateValueTable.ContainsKey(id)) {
            stateValueTable[id] = value;
        }
        else {
            stateValueTable.Add(id, value);
        }
    }

    /// <summary>
    /// Get the value found for the id given.
    /// </summary>
    public T GetValue<T>(String id) {
        if(stateValueTable != null && stateValueTable.ContainsKey(id)) {
            // The cast throws InvalidCastException if the stored object isn't a T. A missing id or
            // table gives default(T), such as 0 for int.
            return (T)stateValueTable[id];
        }
        return default(T);
    }

    ///////////////////////////////////////////////
    // ICustomSerializer Methods
    ///////////////////////////////////////////////
    public void SerializeField(FieldInfo field_info, JSONWriter writer) {
        // With no table the array has length 0, so an empty state is written as an empty array.
        StateValue[] value_array = new StateValue[stateValueTable == null ? 0 : stateValueTable.Count];
        int          index       = 0;

        foreach(var entry in stateValueTable ?? new Dictionary<String, object>()) {
            value_array[index].id    = entry.Key;
            value_array[index].value = entry.Value;
            ++index;
        }

        writer.SerializeField(value_array, field_info.Name);
    }

    public void DeserializeField(FieldInfo field_info, JSONReader reader) {
        StateValue[] value_array     = (StateValue[])reader.DeserializeField(typeof(StateValue[]));

        // The table is replaced, not merged. A duplicate id in the data makes Add throw
        // ArgumentException.
        stateValueTable              = new Dictionary<String, object>();
        foreach(var entry in value_array) {
            stateValueTable.Add(entry.id, entry.value);
        }
    }

    ///////////////////////////////////////////////
    // Helper Structs
    ///////////////////////////////////////////////
    [Serializable]
    private struct StateValue : ICustomSerializer {
                                    public String      id;

        /// <summary>
        /// Only value goes through the custom hook; id is written by the normal field path.
        /// </summary>
        [JSONCustomSerializeField]  public object      value;

        /// <summary>
        /// Creates an instance of StateValue.
        /// </summary>
        public StateValue(String id, object value) {
            this.id             = id;
            this.value          = value;
        }

        public void SerializeField(FieldInfo field_info, JSONWriter writer) {
            // The write side of a pair: DeserializeField reads the same wrapper type back and
            // takes Instance out of it, so the two must stay symmetric.
            writer.SerializeField(new JSONSerializableBase<object>(this.value), field_info.Name);
        }

        public void DeserializeField(FieldInfo field_info, JSONReader reader) {
            JSONSerializableBase<object> base_value    = (JSONSerializableBase<object>)reader.DeserializeField(typeof(JSONSerializableBase<object>));

            this.value          = base_value.Instance;
        }
    }
}
