/*
 * Keeps an enum value together with its member name, so Unity serialization stores both. After
 * deserialization the name is parsed back into the value, so renumbering enum members keeps saved
 * data, while a removed name falls back to default(T). Implicit conversions and comparison
 * operators let the wrapper be used in place of T.
 */
using UnityEngine;

namespace Utility.Serialization
{
    // Custom Attribute without content for using inside 'PropertyDrawer' classes
    public class StringSerializableEnumAttribute : PropertyAttribute { }

    [System.Serializable]
    public class StringSerializedEnum<T> : ISerializationCallbackReceiver where T : struct, System.IConvertible
    {
        [SerializeField]
        private T value;
        [SerializeField]
        private string value_string;

        public StringSerializedEnum() { }

        public T Value {
            get { return this.value; }
            set {
                this.value = value;
                // Enum.GetName returns null for a value that is not a named member, for example a
                // combination of flags.
                this.value_string = System.Enum.GetName(typeof(T), value);
            }
        }

        public void OnBeforeSerialize() {
            // An existing name is kept, so the name set through Value or read from data takes
            // precedence over the raw value.
            if(this.value_string == null || this.value_string == string.Empty)
            {
                this.value_string = System.Enum.GetName(typeof(T), this.value);
            }
        }

        public void OnAfterDeserialize() {
            try
            {
                // Enum.Parse throws on a null or unknown name, and both cases reset the value to
                // default(T).
                this.value = (T)System.Enum.Parse(typeof(T), this.value_string);
            }
            catch(System.Exception e)
            {
                Debug.LogError("Value " + typeof(T) + "." + this.value_string + 
                    " no longer exists but a StringSerializedEnum is trying to asign it, reverting to default -> " + e.Message);
                this.value = default(T);
            }
        }

        public static implicit operator T(StringSerializedEnum<T> enum_obj) {
            return enum_obj.value;
        }

        public static implicit operator int(StringSerializedEnum<T> enum_obj) {
            // Converts through IConvertible with no format provider.
            return enum_obj.value.ToInt32(null);
        }

        public static bool operator ==(T enum_value, StringSerializedEnum<T> enum_obj) {
            return enum_value.Equals(enum_obj.value);
        }

        public static bool operator !=(T enum_value, StringSerializedEnum<T> enum_obj) {
            return !enum_value.Equals(enum_obj.value);
        }

        public static bool operator ==(StringSerializedEnum<T> enum_obj, T enum_value) {
            return enum_obj.value.Equals(enum_value);
        }

        public static bool operator !=(StringSerializedEnum<T> enum_obj, T enum_value) {
            return !enum_obj.value.Equals(enum_value);
        }

        /// <summary>
        /// Returns true when obj is a T holding the same value; any other object falls back to
        /// reference equality.
        /// </summary>
        public override bool Equals(object obj) {
            if (obj == null) return false;

            var t = obj.GetType();

            if(t == typeof(T)) {
                return this.value.Equals(obj);
            }

            return base.Equals(obj);
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }

        public override string ToString() {
            return this.value.ToString();
        }
    }
}
