/*
 * Reads and writes a typed value on a field widget built by UIComponentFactory.InstantiateField,
 * finding the control among its own object and children by component type. FieldType must exactly
 * match the requested or supplied type, or InvalidOperationException is thrown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIField : MonoBehaviour {

    public UIField() {

    }

    public Type FieldType { get; set; }

    public T GetValue<T>() {
        return (T)GetValue(typeof(T));
    }

    /// <summary>
    /// Parses int and float from the input text, which throws FormatException on bad text. It reads
    /// bool from the Toggle, parses enums from the combo box's selected name and returns strings as
    /// raw text. Other primitives, such as double, throw NotImplementedException.
    /// </summary>
    public object GetValue(Type type) {
        if (type == this.FieldType) {
            // Primitives and strings
            if (type.IsPrimitive) {
                if (type == typeof(int)) {
                    return int.Parse(GetComponentInChildren<InputField>().text);
                } else if (type == typeof(float)) {
                    return float.Parse(GetComponentInChildren<InputField>().text);
                } else if (type == typeof(bool)) {
                    return GetComponentInChildren<Toggle>().isOn;
                }
            } else if (type.IsEnum) {
                return Enum.Parse(type, GetComponentInChildren<UIComboBox>().SelectedName);
            } else if (type == typeof(string)) {
                return GetComponentInChildren<InputField>().text;
            }

            throw new NotImplementedException("Unimplemented type: " + type);
        }

        throw new System.InvalidOperationException("Invalid type");
    }

    /// <summary>
    /// value must not be null, because its runtime type is read first. Enums are selected by name,
    /// bools set the toggle, and other primitives and strings are written with ToString.
    /// </summary>
    public void SetValue(object value) {
        Type type = value.GetType();

        if (type == this.FieldType) {
            if (type.IsEnum) {
                GetComponentInChildren<UIComboBox>().Select(value.ToString());
            } else if (type == typeof(bool)) {
                GetComponentInChildren<Toggle>().isOn = (bool)value;
            } else {
                if (type.IsPrimitive || type == typeof(string)) {
                    GetComponentInChildren<InputField>().text = value.ToString();
                } else {
                    throw new NotImplementedException("Unimplemented type: " + type);
                }
            }

            return;
        }

        throw new System.InvalidOperationException("Invalid type");
    }
}
