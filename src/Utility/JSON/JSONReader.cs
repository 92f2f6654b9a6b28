/*
 * Turns JSON text into objects by walking a parsed JsonDocument. Deserialize hands the root
 * element to ReadValue, which picks one path from the element and the target type: a "$type"
 * wrapper, Nullable, object, enum, primitive, array, dictionary, list, a string to parse, or a
 * class or struct built field by field in ReadObject. ReadObject sets currentField to a field's
 * element before handing that field to ICustomSerializer.DeserializeField, so DeserializeField
 * only reads something useful from inside that call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace Utility.JSON
{
    /// <summary>
    /// Reads JSON text written by JSONWriter back into objects. Fields missing from the text keep
    /// the values their constructor gives them, and names that no field has are skipped. Enums read
    /// from numbers or member names. Comments and trailing commas are allowed.
    /// </summary>
    public class JSONReader
    {
        /// <summary>
        /// Lets hand-edited files keep comments and a trailing comma after the last item.
        /// </summary>
        private static readonly JsonDocumentOptions DOCUMENT_OPTIONS = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip,
        };

        /// <summary>
        /// Outside a custom field this holds the default element, whose kind is Undefined, so
        /// DeserializeField then returns null.
        /// </summary>
        private JsonElement currentField;

        /// <summary>
        /// Creates a reader.
        /// </summary>
        public JSONReader()
        {
        }

        /// <summary>
        /// Reads json as a TM.
        /// </summary>
        public TM Deserialize<TM>(string json)
        {
            // Each JsonElement refers to the document's memory, so the whole read has to finish
            // before the document is disposed here.
            using (var document = JsonDocument.Parse(json, DOCUMENT_OPTIONS))
            {
                var value = this.ReadValue(document.RootElement, typeof(TM), false);
                // A null result gives default(TM); for example the text "null" read as an int
                // gives 0.
                return value == null ? default(TM) : (TM)value;
            }
        }

        /// <summary>
        /// Reads, as field_type, the value written under the name of the field being read. Called
        /// from ICustomSerializer.DeserializeField.
        /// </summary>
        public object DeserializeField(Type field_type)
        {
            return this.ReadValue(this.currentField, field_type, false);
        }

        private object ReadValue(JsonElement element, Type field_type, bool as_string)
        {
            // Undefined comes from a missing property: TryGetProperty leaves the default element
            // for a missing "$value", "key" or "value".
            if (element.ValueKind == JsonValueKind.Null || element.ValueKind == JsonValueKind.Undefined)
            {
                return null;
            }

            JsonElement type_element;
            // The wrapper is checked before the target type, so it is honoured for any field type,
            // not just interfaces and abstract classes.
            if (element.ValueKind == JsonValueKind.Object && element.TryGetProperty(JSONHelper.TYPE_PROPERTY, out type_element))
            {
                return this.ReadTypedValue(element, type_element.GetString(), field_type, as_string);
            }

            // A value for int? is read as an int; the boxed int is then stored in the nullable
            // field.
            var underlying_type = Nullable.GetUnderlyingType(field_type);
            if (underlying_type != null)
            {
                field_type = underlying_type;
            }

            if (field_type == typeof(object))
            {
                return this.ReadUntypedValue(element);
            }
            if (field_type.IsEnum)
            {
                // Enum.Parse also accepts numeric text and comma-separated member names, and
                // throws on an unknown name.
                if (element.ValueKind == JsonValueKind.String)
                {
                    return Enum.Parse(field_type, element.GetString());
                }
                // Numbers are read as the enum's underlying type; for a byte-backed enum, 3 is
                // read by GetByte and then converted to that member.
                return Enum.ToObject(field_type, ReadPrimitive(element, Enum.GetUnderlyingType(field_type)));
            }
            // DateTime can only come from a string, since ReadPrimitive has no number case for it.
            if (field_type.IsPrimitive || field_type == typeof(string) || field_type == typeof(decimal) || field_type == typeof(DateTime))
            {
                return ReadPrimitive(element, field_type);
            }
            if (field_type.IsArray)
            {
                var element_type = field_type.GetElementType();
                // GetArrayLength throws before creating anything when the element isn't a JSON
                // array.
                var array = Array.CreateInstance(element_type, this.GetArrayLength(element, field_type));
                int index = 0;
                foreach (var array_element in element.EnumerateArray())
                {
                    array.SetValue(this.ReadValue(array_element, element_type, as_string), index++);
                }
                return array;
            }
            // A dictionary is written as an array of {"key", "value"} objects, so keys need not be
            // strings.
            if (typeof(IDictionary).IsAssignableFrom(field_type) && field_type.IsGenericType && field_type.GetGenericArguments().Length == 2)
            {
                return this.ReadDictionary(element, field_type, as_string);
            }
            if (typeof(IList).IsAssignableFrom(field_type) && field_type.IsGenericType)
            {
                var element_type = field_type.GetGenericArguments()[0];
                var list = (IList)CreateInstance(field_type);
                // Only the check matters here: a non-array throws, and the length itself isn't
                // needed for a list.
                this.GetArrayLength(element, field_type);
                foreach (var list_element in element.EnumerateArray())
                {
                    list.Add(this.ReadValue(list_element, element_type, as_string));
                }
                return list;
            }
            // Other types written as text go through ParseString, which tries a static
            // Parse(string) and then a string constructor.
            if (element.ValueKind == JsonValueKind.String)
            {
                return ParseString(element.GetString(), field_type);
            }
            // Without "$type" there is no concrete type to create, so the read stops with an
            // error.
            if (field_type.IsInterface || field_type.IsAbstract)
            {
                throw new JsonException("JSONReader: a value for " + field_type.FullName + " needs its type, written as {\"$type\": name, \"$value\": value}.");
            }
            return this.ReadObject(element, field_type);
        }

        private object ReadTypedValue(JsonElement element, string type_name, Type field_type, bool as_string)
        {
            var value_type = JSONHelper.ResolveType(type_name);
            if (value_type == null)
            {
                // An unresolved name is an error rather than a null, so a misspelt type doesn't
                // pass silently.
                throw new JsonException("JSONReader: no loaded assembly has the type " + type_name + ".");
            }
            // Guards against a "$type" that names a type the field could not hold.
            if (!field_type.IsAssignableFrom(value_type) && Nullable.GetUnderlyingType(field_type) != value_type)
            {
                throw new JsonException("JSONReader: a " + value_type.FullName + " cannot be stored as a " + field_type.FullName + ".");
            }
            JsonElement value_element;
            element.TryGetProperty(JSONHelper.VALUE_PROPERTY, out value_element);
            // The value is read as the named concrete type, not as the field's declared type.
            return this.ReadValue(value_element, value_type, as_string);
        }

        private object ReadDictionary(JsonElement element, Type dictionary_type, bool as_string)
        {
            var key_type = dictionary_type.GetGenericArguments()[0];
            var value_type = dictionary_type.GetGenericArguments()[1];
            var dictionary = (IDictionary)CreateInstance(dictionary_type);
            this.GetArrayLength(element, dictionary_type);
            foreach (var entry in element.EnumerateArray())
            {
                JsonElement key_element;
                JsonElement value_element;
                entry.TryGetProperty("key", out key_element);
                entry.TryGetProperty("value", out value_element);
                // A key that comes later replaces an earlier equal one; a missing key reads as
                // null, which Dictionary's indexer rejects.
                dictionary[this.ReadValue(key_element, key_type, as_string)] = this.ReadValue(value_element, value_type, as_string);
            }
            return dictionary;
        }

        private object ReadObject(JsonElement element, Type object_type)
        {
            if (element.ValueKind != JsonValueKind.Object)
            {
                throw new JsonException("JSONReader: expected an object for " + object_type.FullName + " but found " + element.ValueKind + ".");
            }

            // A struct is boxed once here, and its fields are set in that box.
            var instance = CreateInstance(object_type);
            // The cast is done once for the object; only fields marked JSONCustomSerializeField
            // use it.
            var custom_serializer = instance as ICustomSerializer;
            foreach (var field in JSONHelper.GetFields(object_type))
            {
                JsonElement field_element;
                // Missing fields keep whatever CreateInstance gave them.
                if (!element.TryGetProperty(field.Name, out field_element))
                {
                    continue;
                }

                if (custom_serializer != null && field.HasAttribute(typeof(JSONCustomSerializeField)))
                {
                    // Saving and restoring lets a custom read contain another custom read: the
                    // inner one ends with the outer element back in place.
                    var outer_field = this.currentField;
                    this.currentField = field_element;
                    try
                    {
                        custom_serializer.DeserializeField(field.fieldInfo, this);
                    }
                    finally
                    {
                        this.currentField = outer_field;
                    }
                }
                else
                {
                    // The JSONSerializeAsString flag travels down into nested arrays, lists and
                    // dictionaries.
                    var value = this.ReadValue(field_element, field.FieldType, field.HasAttribute(typeof(JSONSerializeAsString)));
                    // A null read into a struct field leaves the field's default.
                    if (value != null || !field.FieldType.IsValueType || Nullable.GetUnderlyingType(field.FieldType) != null)
                    {
                        field.SetValue(instance, value);
                    }
                }
            }

            var callback_receiver = instance as UnityEngine.ISerializationCallbackReceiver;
            if (callback_receiver != null)
            {
                // Runs after every field is set, so the receiver can rebuild derived data from
                // complete values.
                callback_receiver.OnAfterDeserialize();
            }
            return instance;
        }

        private int GetArrayLength(JsonElement element, Type collection_type)
        {
            if (element.ValueKind != JsonValueKind.Array)
            {
                // The message names the target type and the kind actually found, for example
                // Object for a List field.
                throw new JsonException("JSONReader: expected an array for " + collection_type.FullName + " but found " + element.ValueKind + ".");
            }
            return element.GetArrayLength();
        }

        private static object CreateInstance(Type type)
        {
            if (type.IsValueType)
            {
                // Value types need no constructor lookup; Activator gives the zeroed value.
                return Activator.CreateInstance(type);
            }
            // The parameterless constructor runs when there is one, public or not, so that fields
            // missing from the text keep their initial values.
            var constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (constructor != null)
            {
                return constructor.Invoke(null);
            }
            // Last resort for a class with no parameterless constructor: no constructor runs, so
            // fields missing from the text stay null or zero.
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        private static object ReadPrimitive(JsonElement element, Type primitive_type)
        {
            if (element.ValueKind == JsonValueKind.String)
            {
                // Quoted numbers are accepted, for example "42" for an int field.
                return ParseString(element.GetString(), primitive_type);
            }

            // Each getter throws when the number doesn't fit, for example 300 read as a byte; char
            // and DateTime reach the default case and must be written as strings.
            switch (Type.GetTypeCode(primitive_type))
            {
                case TypeCode.Boolean: return element.GetBoolean();
                case TypeCode.SByte: return element.GetSByte();
                case TypeCode.Byte: return element.GetByte();
                case TypeCode.Int16: return element.GetInt16();
                case TypeCode.UInt16: return element.GetUInt16();
                case TypeCode.Int32: return element.GetInt32();
                case TypeCode.UInt32: return element.GetUInt32();
                case TypeCode.Int64: return element.GetInt64();
                case TypeCode.UInt64: return element.GetUInt64();
                case TypeCode.Single: return element.GetSingle();
                case TypeCode.Double: return element.GetDouble();
                case TypeCode.Decimal: return element.GetDecimal();
                // Takes the raw text of a non-string element, so the number 5 read into a string
                // field gives "5".
                case TypeCode.String: return element.ToString();
                default:
                    throw new JsonException("JSONReader: cannot read " + element.ValueKind + " as " + primitive_type.FullName + ".");
            }
        }

        private static object ParseString(string text, Type value_type)
        {
            if (value_type == typeof(string))
            {
                return text;
            }
            if (value_type.IsEnum)
            {
                return Enum.Parse(value_type, text);
            }
            if (value_type == typeof(char))
            {
                // Only the first character is used; an empty string throws.
                return text[0];
            }
            if (value_type == typeof(DateTime))
            {
                // Invariant culture with round-trip kind keeps the UTC or local kind of the
                // written text.
                return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            if (typeof(IConvertible).IsAssignableFrom(value_type))
            {
                // Covers numeric types and bool given as text, parsed with invariant culture, so
                // "2.5" reads the same whatever the machine's culture.
                return Convert.ChangeType(text, value_type, CultureInfo.InvariantCulture);
            }
            var parse_method = value_type.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static, null, new Type[] { typeof(string) }, null);
            if (parse_method != null)
            {
                // Reached for types such as structs that offer a public static Parse(string).
                return parse_method.Invoke(null, new object[] { text });
            }
            var constructor = value_type.GetConstructor(new Type[] { typeof(string) });
            if (constructor != null)
            {
                return constructor.Invoke(new object[] { text });
            }
            throw new JsonException("JSONReader: cannot read the string \"" + text + "\" as " + value_type.FullName + ".");
        }

        /// <summary>
        /// A value with no type given for an object field: a string, a bool, an int, long or
        /// double, an object[] or a Dictionary of string to object.
        /// </summary>
        private object ReadUntypedValue(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return element.GetBoolean();
                case JsonValueKind.Number:
                    int int_value;
                    long long_value;
                    // The smallest type that holds the number wins: 5 gives an int, 5000000000 a
                    // long, 2.5 a double.
                    if (element.TryGetInt32(out int_value))
                    {
                        return int_value;
                    }
                    if (element.TryGetInt64(out long_value))
                    {
                        return long_value;
                    }
                    return element.GetDouble();
                case JsonValueKind.Array:
                    var array = new object[element.GetArrayLength()];
                    int index = 0;
                    foreach (var array_element in element.EnumerateArray())
                    {
                        // Items go back through ReadValue, so a "$type" wrapper inside an untyped
                        // array still yields its concrete type.
                        array[index++] = this.ReadValue(array_element, typeof(object), false);
                    }
                    return array;
                case JsonValueKind.Object:
                    var table = new Dictionary<string, object>();
                    foreach (var property in element.EnumerateObject())
                    {
                        // When a property name repeats, the last value is kept.
                        table[property.Name] = this.ReadValue(property.Value, typeof(object), false);
                    }
                    return table;
                default:
                    return null;
            }
        }
    }
}
