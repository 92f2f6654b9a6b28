/*
 * Does the reflection lookups used by JSON serialization. It finds one named instance field, or
 * lists the instance fields of a type that may be serialized, wrapping each with its custom
 * attributes in ReflectionHelperFieldInfo. GetSerializableFields keeps a field only when its type
 * passes IsSerializable and it is public or carries one of the serialization attributes.
 */
using System.Collections.Generic;
using System.Reflection;
using System;

public class ReflectionHelper {

    public static Type TYPE_OF_SerializeField = typeof(UnityEngine.SerializeField);
    public static Type TYPE_OF_JSONCustomSerializeField = typeof(Utility.JSON.JSONCustomSerializeField);
    public static Type TYPE_OF_JSONSerializeAsString = typeof(Utility.JSON.JSONSerializeAsString);

    public static bool TryGetFieldInfo(Type type, string field_name, out ReflectionHelperFieldInfo result)
    {
        // Searches public and non-public instance fields. Private fields declared on base types
        // are not found this way.
        var field_info = type.GetField(field_name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        if (object.ReferenceEquals(field_info, null))
        {
            result = null;
            return false;
        }
        else
        {
            // Inherited attributes are not included here.
            result = new ReflectionHelperFieldInfo(field_info, field_info.GetCustomAttributes(false));
            return true;
        }
    }

    public static List<ReflectionHelperFieldInfo> GetSerializableFields(Type type, bool inherit)
    {
        if (IsSerializable(type, inherit))
        {
            var type_fields = type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            var return_fields = new List<ReflectionHelperFieldInfo>(type_fields.Length);

            for (int f = 0; f < type_fields.Length; f++)
            {
                var type_field = type_fields[f];
                // The field's type must pass the same test as the owning type.
                if (IsSerializable(type_field.FieldType, inherit))
                {
                    var custom_attributes = type_field.GetCustomAttributes(inherit);
                    var field_info = new ReflectionHelperFieldInfo(type_field, custom_attributes);

                    // A field counts as public only when its access is exactly Public. Every field
                    // of UnityEngine.Rect is kept whatever its attributes.
                    bool select_field =
                        ((field_info.fieldInfo.Attributes & FieldAttributes.FieldAccessMask) == FieldAttributes.Public ||
                        field_info.HasAttribute(typeof(UnityEngine.SerializeField)) ||
                        field_info.HasAttribute(typeof(Utility.JSON.JSONCustomSerializeField)) ||
                        field_info.HasAttribute(typeof(Utility.JSON.JSONSerializeAsString)) ||
                        field_info.HasAttribute(typeof(Utility.JSON.JSONSerializeWithType)) ||
                        type.FullName == "UnityEngine.Rect");

                    if (select_field)
                    {
                        return_fields.Add(field_info);
                    }
                }
            }

            // Returns null rather than an empty list when no field qualifies, so callers must
            // check for null.
            if (0 < return_fields.Count)
            {
                return return_fields;
            }
        }

        return null;
    }

    public static bool HasAttribute(object[] attribute_table, Type attribute_type)
    {
        for (int a = 0; a < attribute_table.Length; a++)
        {
            // The type must match exactly; a subclass of attribute_type does not count.
            if (attribute_table[a].GetType() == attribute_type)
            {
                return true;
            }
        }
        return false;
    }

    public static bool IsSerializable(Type type, bool inherit)
    {
        // Interface and abstract types pass, so fields declared with such types are kept.
        return type.IsSerializable || type.IsValueType || type.IsInterface || type.IsAbstract;
    }
}

public class ReflectionHelperFieldInfo {
    public FieldInfo fieldInfo;
    public object[] customAttributes;

    public string Name { get; private set; }
    public Type FieldType { get; private set; }

    public ReflectionHelperFieldInfo(FieldInfo field_info, object[] custom_attributes)
    {
        this.fieldInfo = field_info;
        this.customAttributes = custom_attributes;
        this.Name = field_info.Name;
        this.FieldType = field_info.FieldType;
    }

    public object GetValue(object obj)
    {
        return this.fieldInfo.GetValue(obj);
    }

    public void SetValue(object obj, object value)
    {
        this.fieldInfo.SetValue(obj, value);
    }

    public bool IsSerializeable()
    {
        var field_type = this.fieldInfo.FieldType;
        // Applies the same test as ReflectionHelper.IsSerializable to this field's type.
        return field_type.IsSerializable || field_type.IsValueType || field_type.IsInterface || field_type.IsAbstract;
    }

    public bool HasAttribute(Type attribute_type)
    {
        if (this.customAttributes == null)
        {
            return false;
        }
        for (int a = 0; a < this.customAttributes.Length; a++)
        {
            if (this.customAttributes[a].GetType() == attribute_type)
            {
                return true;
            }
        }
        return false;
    }
}
