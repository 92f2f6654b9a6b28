/*
 * Turns an object graph into JSON text through one Utf8JsonWriter over a MemoryStream that is
 * reused from call to call. Serialize resets the stream, the writer and the cycle set, then hands
 * the root to WriteValue. WriteValue chooses by runtime type among WritePrimitive, WriteList,
 * WriteDictionary and WriteObject, and each of those calls WriteValue again for every element,
 * entry or field. SerializeField writes into the same writer, so it fits only while WriteObject
 * has an object open, as in an ICustomSerializer callback. Text holds the UTF-8 output decoded
 * after the final flush.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Utility.JSON
{
    /// <summary>
    /// Writes an object as JSON text. An object is written as the fields that JSONHelper.GetFields
    /// selects, by name; arrays and lists as arrays; a dictionary as an array of {"key", "value"}
    /// pairs; enums as numbers; a value whose type differs from its field's type, or whose field is
    /// marked JSONSerializeWithType, as {"$type": type name, "$value": value}. An ICustomSerializer
    /// writes its fields marked JSONCustomSerializeField itself through SerializeField.
    /// </summary>
    public class JSONWriter
    {
        private readonly MemoryStream stream = new MemoryStream();
        private readonly Utf8JsonWriter writer;
        /// <summary>
        /// Holds the reference-type objects on the current path from the root, compared by
        /// reference so that two distinct but Equal objects are not confused. An entry is removed
        /// when its object ends, so an object reached twice by separate paths is written twice, and
        /// only a true cycle throws.
        /// </summary>
        private readonly HashSet<object> openObjectSet = new HashSet<object>(ReferenceEqualityComparer.Instance);
        private string text = string.Empty;

        /// <summary>
        /// Creates a writer; with pretty_print the text is indented over several lines.
        /// </summary>
        public JSONWriter(bool pretty_print)
        {
            var options = new JsonWriterOptions();
            options.Indented = pretty_print;
            options.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
            this.writer = new Utf8JsonWriter(this.stream, options);
        }

        /// <summary>
        /// The text of the last value given to Serialize.
        /// </summary>
        public string Text { get { return this.text; } }

        /// <summary>
        /// Writes value as the whole text, replacing what an earlier call wrote.
        /// </summary>
        public void Serialize(object value)
        {
            this.stream.SetLength(0);
            this.writer.Reset(this.stream);
            // Clearing drops any entries left behind when an earlier call threw in the middle of
            // an object.
            this.openObjectSet.Clear();

            // The root's declared type is its own runtime type, so the root is written bare,
            // without a $type wrapper.
            this.WriteValue(value, value == null ? typeof(object) : value.GetType(), false, false);

            this.writer.Flush();
            // Flush is needed first because the writer buffers its output. GetBuffer returns the
            // whole internal buffer, which can be longer than the data, so Length bounds the
            // decode.
            this.text = Encoding.UTF8.GetString(this.stream.GetBuffer(), 0, (int)this.stream.Length);
        }

        /// <summary>
        /// Writes value under name in the object being written. Called from
        /// ICustomSerializer.SerializeField; JSONReader.DeserializeField reads it back given the
        /// same type.
        /// </summary>
        public void SerializeField(object value, string name)
        {
            this.writer.WritePropertyName(name);
            // As with the root, no $type is written here, so the reader must be given the type.
            this.WriteValue(value, value == null ? typeof(object) : value.GetType(), false, false);
        }

        private void WriteValue(object value, Type field_type, bool with_type, bool as_string)
        {
            if (value == null)
            {
                this.writer.WriteNullValue();
                return;
            }

            var value_type = value.GetType();
            // A boxed int? is a plain boxed int. An int in an int? field therefore has value_type
            // int and field_type Nullable<int>, and without the second comparison it would be
            // wrapped.
            if (with_type || (value_type != field_type && value_type != Nullable.GetUnderlyingType(field_type)))
            {
                this.writer.WriteStartObject();
                this.writer.WriteString(JSONHelper.TYPE_PROPERTY, JSONHelper.GetTypeName(value_type));
                this.writer.WritePropertyName(JSONHelper.VALUE_PROPERTY);
                // The inner call passes value_type as the field type and with_type false, so the
                // value is written plain and the wrapping does not repeat.
                this.WriteValue(value, value_type, false, as_string);
                this.writer.WriteEndObject();
                return;
            }

            if (value_type.IsEnum)
            {
                if (as_string)
                {
                    this.writer.WriteStringValue(value.ToString());
                }
                else
                {
                    // ChangeType gives the enum's underlying integral type, so an int-backed
                    // member with value 2 is written as the number 2.
                    this.WritePrimitive(Convert.ChangeType(value, Enum.GetUnderlyingType(value_type), CultureInfo.InvariantCulture), false);
                }
            }
            else if (value_type.IsPrimitive || value is string || value is decimal || value is DateTime)
            {
                this.WritePrimitive(value, as_string);
            }
            else if (value is IDictionary)
            {
                this.WriteDictionary((IDictionary)value, value_type, as_string);
            }
            else if (value is Array)
            {
                this.WriteList((IList)value, value_type.GetElementType(), as_string);
            }
            else if (value is IList && value_type.IsGenericType)
            {
                // The generic argument gives the element type. For example, List<float> gives
                // float, so its elements are written without $type.
                this.WriteList((IList)value, value_type.GetGenericArguments()[0], as_string);
            }
            else if (as_string)
            {
                // Convert.ToString uses IFormattable where the value has it, so the output does
                // not depend on the current culture.
                this.writer.WriteStringValue(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else
            {
                this.WriteObject(value, value_type);
            }
        }

        private void WritePrimitive(object value, bool as_string)
        {
            if (as_string)
            {
                this.writer.WriteStringValue(Convert.ToString(value, CultureInfo.InvariantCulture));
                return;
            }

            // The default case covers the remaining integer types, all of which fit in a long.
            // UInt64 has its own case because values above long.MaxValue would overflow
            // Convert.ToInt64.
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean:
                    this.writer.WriteBooleanValue((bool)value);
                    break;
                case TypeCode.Char:
                case TypeCode.String:
                    this.writer.WriteStringValue(value.ToString());
                    break;
                case TypeCode.DateTime:
                    // System.Text.Json writes a DateTime in round-trippable ISO 8601 form.
                    this.writer.WriteStringValue((DateTime)value);
                    break;
                case TypeCode.UInt64:
                    this.writer.WriteNumberValue((ulong)value);
                    break;
                case TypeCode.Single:
                case TypeCode.Double:
                    double double_value = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                    if (double.IsNaN(double_value) || double.IsInfinity(double_value))
                    {
                        // JSON has no number for these, so they go as "NaN", "Infinity" and
                        // "-Infinity", which JSONReader parses back.
                        this.writer.WriteStringValue(Convert.ToString(value, CultureInfo.InvariantCulture));
                    }
                    else if (value is float)
                    {
                        // Writing the float as a float keeps its shortest form. For example, 0.1f
                        // is written as 0.1 rather than 0.10000000149011612, the text of its
                        // double value.
                        this.writer.WriteNumberValue((float)value);
                    }
                    else
                    {
                        this.writer.WriteNumberValue(double_value);
                    }
                    break;
                case TypeCode.Decimal:
                    this.writer.WriteNumberValue((decimal)value);
                    break;
                default:
                    this.writer.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
                    break;
            }
        }

        private void WriteList(IList list, Type element_type, bool as_string)
        {
            this.writer.WriteStartArray();
            foreach (var element in list)
            {
                this.WriteValue(element, element_type, false, as_string);
            }
            this.writer.WriteEndArray();
        }

        private void WriteDictionary(IDictionary dictionary, Type dictionary_type, bool as_string)
        {
            var key_type = typeof(object);
            var value_type = typeof(object);
            // A non-generic dictionary keeps object for both types, so each of its keys and values
            // is wrapped with $type.
            if (dictionary_type.IsGenericType && dictionary_type.GetGenericArguments().Length == 2)
            {
                key_type = dictionary_type.GetGenericArguments()[0];
                value_type = dictionary_type.GetGenericArguments()[1];
            }

            this.writer.WriteStartArray();
            // Keys are written as values rather than property names, so keys of any type need no
            // conversion to strings.
            foreach (DictionaryEntry entry in dictionary)
            {
                this.writer.WriteStartObject();
                this.writer.WritePropertyName("key");
                this.WriteValue(entry.Key, key_type, false, as_string);
                this.writer.WritePropertyName("value");
                this.WriteValue(entry.Value, value_type, false, as_string);
                this.writer.WriteEndObject();
            }
            this.writer.WriteEndArray();
        }

        private void WriteObject(object value, Type value_type)
        {
            // Value types are skipped because each is boxed into a new object, so the set would
            // never find one twice.
            if (!value_type.IsValueType && !this.openObjectSet.Add(value))
            {
                throw new InvalidOperationException("JSONWriter: a " + value_type.FullName + " holds itself through its fields; a cycle cannot be written.");
            }

            var callback_receiver = value as UnityEngine.ISerializationCallbackReceiver;
            if (callback_receiver != null)
            {
                // This runs before any field is read, so the object can first copy its state into
                // the fields that are serialized.
                callback_receiver.OnBeforeSerialize();
            }

            var custom_serializer = value as ICustomSerializer;
            this.writer.WriteStartObject();
            foreach (var field in JSONHelper.GetFields(value_type))
            {
                if (custom_serializer != null && field.HasAttribute(typeof(JSONCustomSerializeField)))
                {
                    // The custom serializer writes the property name and value itself, usually
                    // through SerializeField.
                    custom_serializer.SerializeField(field.fieldInfo, this);
                }
                else
                {
                    this.writer.WritePropertyName(field.Name);
                    this.WriteValue(field.GetValue(value), field.FieldType, field.HasAttribute(typeof(JSONSerializeWithType)), field.HasAttribute(typeof(JSONSerializeAsString)));
                }
            }
            this.writer.WriteEndObject();

            // The entry is removed only on the normal path. If a nested call throws, the entry
            // stays until the next Serialize clears the set.
            this.openObjectSet.Remove(value);
        }
    }
}
