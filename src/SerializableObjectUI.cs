/*
 * Builds an editor panel for a serializable type from its fields and turns the values entered into
 * a new instance. Start resolves the type by name, adds a heading and the Generate and Save
 * buttons, then calls Populate. Populate adds one row per supported field, nesting array and
 * object panels. CreateInstance walks those rows in order, reading primitives from their inputs
 * and recursing into nested panels. Generate hands the result to the scene's Grid as a
 * RoomGenerator; Save serializes it to JSON and passes the text to SaveFileUI.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds one UI field per serialized field of a serializable type and can turn the entered values back
/// into a new instance of that type.
/// </summary>
public class SerializableObjectUI : BaseSerializableUI
{
    [SerializeField]
    string typeName;
    [SerializeField]
    SaveFileUI saveFileUI;
    /// <summary>
    /// Set by Populate and used by CreateInstance to build the object.
    /// </summary>
    Type type;

    void Start()
    {
        if (typeName != null)
        {
            // Type.GetType finds a plain type name only in the calling assembly or mscorlib; other
            // types need an assembly-qualified name. When it fails, the raw name still becomes the
            // heading but no fields are added.
            Type type = Type.GetType(typeName);
            UIComponentFactory.Instance.InstantiateText(type != null ? type.Name : typeName, transform, TextAnchor.UpperLeft);
            CreateButton("Generate", OnGenerate);
            CreateButton("Save", OnSave);

            if (type != null)
            {
                Populate(type);
            }

            // Only a panel with typeName set marks itself root here.
            IsRoot = true;

            Resize();
        }
    }

    public override bool Populate(Type type)
    {
        // Enums, [Serializable] types and UnityEngine.Object types pass; any other type is refused
        // before a single field is built.
        if (!type.IsEnum && (type.Attributes & System.Reflection.TypeAttributes.Serializable) != System.Reflection.TypeAttributes.Serializable && !typeof(UnityEngine.Object).IsAssignableFrom(type))
        {
            Debug.Log("SerialiableObjectUI can only visualize object that can be serialized");
            return false;
        }

        this.type = type;

        FieldTable = new List<Field>();

        // The serialized fields, as the JSON writer and Unity's inspector take them: the public
        // instance fields and the private [SerializeField] ones (no constants, which can't be set).
        List<FieldInfo> fields = new List<FieldInfo>(Array.FindAll(type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic), field => field.IsPublic || field.IsDefined(typeof(SerializeField), false)));

        for (int i = 0; i < fields.Count; i++)
        {
            Type field_type = fields[i].FieldType;

            //see if the field type is a primitive or a simple type. 
            if (field_type.IsPrimitive)
            {
                CreatePrimitiveField(fields[i]);
            }
            else if (field_type.IsArray)
            {
                Type element_type = field_type.GetElementType();

                // An array gets a row only when its element type is primitive, an enum,
                // [Serializable] or a UnityEngine.Object; other arrays are skipped.
                if (element_type.IsPrimitive ||
                    element_type.IsEnum ||
                    (element_type.Attributes & System.Reflection.TypeAttributes.Serializable) == System.Reflection.TypeAttributes.Serializable ||
                    typeof(UnityEngine.Object).IsAssignableFrom(element_type))
                {
                    CreateComplexField<SerializableArrayUI>(fields[i]);
                }
            }
            else if (
                (field_type.Attributes & System.Reflection.TypeAttributes.Serializable) == System.Reflection.TypeAttributes.Serializable ||
                typeof(UnityEngine.Object).IsAssignableFrom(field_type))
            {
                if (field_type.IsArray)
                {
                    CreateComplexField<SerializableArrayUI>(fields[i]);
                }
                else
                {
                    CreateComplexField<SerializableObjectUI>(fields[i]);
                }
            }

        }

        // Returns true even when no field matched, which leaves FieldTable empty.
        return true;
    }

    public T CreateInstance<T>()
    {
        // Exact type match only: asking for a base type or interface returns default, so
        // CreateInstance<object>() on a RoomGenerator panel gives null.
        if (typeof(T) == type)
        {
            return (T)CreateInstance();
        }

        return default(T);
    }

    public override object CreateInstance()
    {
        // Activator.CreateInstance needs a parameterless constructor; fields without a row keep
        // their default values.
        object new_instance = Activator.CreateInstance(type);

        for (int i = 0; i < FieldTable.Count; i++)
        {
            Field field = FieldTable[i];
            Type field_type = field.type;

            field.BeginCreateInstance();

            if (field_type.IsPrimitive)
            {
                field.fieldInfo.SetValue(new_instance, field.uiField.GetValue(field_type));
            }
            else if (field_type.IsArray)
            {
                // The array panel's result is converted to the exact field type before SetValue.
                field.fieldInfo.SetValue(new_instance, Convert.ChangeType(field.field.GetComponent<SerializableArrayUI>().CreateInstance(), field_type));
            }
            else
            {
                // Recurses, so the nested panel builds its own object from its own rows.
                field.fieldInfo.SetValue(new_instance, field.field.GetComponent<SerializableObjectUI>().CreateInstance());
            }

            field.EndCreateInstance();
        }

        return new_instance;
    }

    Button CreateButton(string text, UnityEngine.Events.UnityAction on_click)
    {
        var button = UIComponentFactory.Instance.InstantiateButton(text, null);
        button.onClick.AddListener(on_click);
        // A LayoutElement whose minimum is the button's own height keeps a parent layout from
        // shrinking it.
        var element = button.gameObject.AddComponent<LayoutElement>();
        element.minHeight = ((RectTransform)button.transform).sizeDelta.y;
        // Parented after sizing, with worldPositionStays false so it keeps its local size.
        button.transform.SetParent(transform, false);
        return button;
    }

    private void OnGenerate()
    {
        var grid = GameObject.FindObjectOfType<Grid>();
        // The built object is cast to RoomGenerator, so Generate works only when the panel's type
        // is RoomGenerator or derives from it.
        grid.UpdateGrid(true, (RoomGenerator)CreateInstance());
    }

    private void OnSave()
    {
        var serializer = new Utility.JSON.JSONWriter(false);
        // Each save builds a fresh instance from the current field values.
        serializer.Serialize(CreateInstance());
        saveFileUI.SaveFile(serializer.Text);
    }
}
