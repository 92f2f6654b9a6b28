/*
 * Inspector attribute that stores the name of a controlling field and a Hide flag, false unless
 * given, for a property drawer to read.
 */
using UnityEngine;

public class ConditionalHideAttribute : PropertyAttribute
{
    public string FieldName;
    public bool Hide;
    public ConditionalHideAttribute(string responsable_for_hide_name)
    {
        FieldName = responsable_for_hide_name;
        Hide = false;
    }
    public ConditionalHideAttribute(string responsable_for_hide_name, bool hide)
    {
        FieldName = responsable_for_hide_name;
        Hide = hide;
    }
}
