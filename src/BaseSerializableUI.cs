/*
 * Builds editable UI for C# values by reflection, one row per field in FieldTable: primitive and
 * enum values get a UIField widget from UIComponentFactory, other types get a nested
 * BaseSerializableUI panel under a clickable label that collapses it. PopulateFromInstance
 * destroys the old rows and rebuilds them from an object's runtime type, and CreateInstance reads
 * the rows back into a new value. SerializableArrayUI does this for arrays: an Add button appends
 * element rows, and it builds a typed array from them. Resize walks up to the root panel, which
 * recomputes its height from all its rows.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using Utility;

/// <summary>
/// Because of these, AddComponent&lt;T&gt; in CreateComplexField also gives the new container the
/// RectTransform and VerticalLayoutGroup that it then reads.
/// </summary>
[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(VerticalLayoutGroup))]
public abstract class BaseSerializableUI : MonoBehaviour
{
  /// <summary>
  /// Only a root sizes itself; any other panel hands Resize to its parent.
  /// </summary>
  public bool IsRoot
  {
    get;
    protected set;
  }

  /// <summary>
  /// The object whose values the rows show, set only by PopulateFromInstance; it stays null when
  /// rows are built from a type alone, so widgets keep the factory's defaults.
  /// </summary>
  protected object Instance
  {
    get;
    private set;
  }

  /// <summary>
  /// Rows in display order; array element labels are taken from its Count, so they run 0, 1, 2.
  /// </summary>
  public List<Field> FieldTable
  {
    get;
    protected set;
  }

  // ---------------------------------------------------------------------------

  protected void CreatePrimitiveField(FieldInfo field_info)
  {
    UIField field = UIComponentFactory.Instance.InstantiateField(field_info.Name, field_info.FieldType);
    // When the factory returns null, no row is added and the field is left out of FieldTable.
    if (field != null)
    {
      if (Instance != null)
      {
        // Starts the widget with the shown object's current value.
        field.SetValue(field_info.GetValue(Instance));
      }
      Field instance_field = new Field(field_info, field);
      instance_field.SetParent(this.transform);

      FieldTable.Add(instance_field);
    }
  }

  // ---------------------------------------------------------------------------

  protected void CreateComplexField<T>(FieldInfo field_info) where T : BaseSerializableUI
  {
    if (Instance != null)
      this.CreateComplexField<T>(field_info.FieldType, field_info.Name, field_info.GetValue(this.Instance), field_info);
    else
      this.CreateComplexField<T>(field_info.FieldType, field_info.Name, null, field_info);
  }

  // ---------------------------------------------------------------------------

  protected void CreateComplexField<T>(Type type, string name, object value = null, FieldInfo field_info = null) where T : BaseSerializableUI
  {
    // The label shows the field name and, after SetCollapsable, is the click target that hides the
    // nested panel.
    Text label = UIComponentFactory.Instance.InstantiateText(name);

    // create a game object
    GameObject instance_field_container = new GameObject();
    T instance_field = instance_field_container.AddComponent<T>();
    // setup its transform
    RectTransform parent_transform = this.GetComponent<RectTransform>();
    RectTransform instance_transform = instance_field_container.GetComponent<RectTransform>();
    // The nested panel copies the parent's anchors and pivot so it lines up the same way.
    instance_transform.anchorMin = parent_transform.anchorMin;
    instance_transform.anchorMax = parent_transform.anchorMax;
    instance_transform.pivot = parent_transform.pivot;
    // setup its layout
    VerticalLayoutGroup vlg = this.GetComponent<VerticalLayoutGroup>();
    VerticalLayoutGroup instance_vlg = instance_field_container.GetComponent<VerticalLayoutGroup>();
    instance_vlg.childForceExpandWidth = vlg.childForceExpandWidth;
    instance_vlg.childForceExpandHeight = vlg.childForceExpandHeight;

    // create its children
    if (value != null)
    {
      // A value fills the child rows from itself, recursing through PopulateFromInstance; without
      // one, rows come from the type alone.
      instance_field.PopulateFromInstance(value);
    }
    else
    {
      instance_field.Populate(type);
    }

    // setup layout element
    instance_field_container.AddComponent<LayoutElement>();

    // add it to the list of components
    Field field;
    // Rows for class fields keep their FieldInfo; array elements have only a type.
    if (field_info != null)
    {
      field = new Field(field_info, label, instance_field_container);
    }
    else
    {
      field = new Field(type, label, instance_field_container);
    }
    field.SetParent(parent_transform);
    field.SetCollapsable();
    FieldTable.Add(field);
  }

  // ---------------------------------------------------------------------------

  protected void Resize()
  {
    if (this.IsRoot)
    {
      RectTransform transform = GetComponent<RectTransform>();
      Vector2 size = transform.sizeDelta;

      // Height starts from 500 and adds each row's label and widget heights; width is left as it
      // is. With two rows, one labelled 30 high over a 40-high widget and one 20-high widget
      // without a label, the height becomes 500 + 70 + 20 = 590.
      size.y = 500;

      for (int i = 0; i < this.FieldTable.Count; i++)
      {
        Vector2 instance_size = Vector2.zero;
        Field field = this.FieldTable[i];
        if (field.label != null)
        {
          instance_size += field.label.GetComponent<RectTransform>().sizeDelta;
        }
        instance_size += field.field.GetComponent<RectTransform>().sizeDelta;

        size.y += instance_size.y;
      }

      transform.sizeDelta = size;
    }
    else
    {
      // The parent must carry a BaseSerializableUI, so the chain ends at the root.
      transform.parent.GetComponent<BaseSerializableUI>().Resize();
    }
  }

  // ---------------------------------------------------------------------------

  public bool PopulateFromInstance(object instance)
  {
    // Rows are removed from the front until the list is empty; each object is unparented first, so
    // it leaves the layout at once, whereas Destroy takes effect only at the end of the frame.
    this.Instance = instance;
    if (this.FieldTable != null)
    {
      while (this.FieldTable.Count > 0)
      {
        Field field = this.FieldTable[0];
        if (field.field != null)
        {
          field.field.transform.parent = null;
          Destroy(field.field);
        }
        else if (field.uiField != null)
        {
          field.uiField.transform.parent = null;
          Destroy(field.uiField.gameObject);
        }

        if (field.label != null)
        {
          field.label.transform.parent = null;
          Destroy(field.label.gameObject);
        }
        this.FieldTable.RemoveAt(0);
      }
    }
    // Uses the runtime type, so instance must be non-null, and a subclass object gets the
    // subclass's rows.
    return Populate(instance.GetType());
  }

  // ---------------------------------------------------------------------------

  public abstract bool Populate(Type type);

  /// <summary>
  /// Builds a new value from the current rows rather than changing Instance.
  /// </summary>
  public abstract object CreateInstance();
  // ---------------------------------------------------------------------------

  public class Field
  {
    /// <summary>
    /// One row: an optional label, the widget object in field, uiField for widget rows and
    /// fieldInfo for rows made from class fields.
    /// </summary>
    public FieldInfo fieldInfo;
    public UIField uiField;
    public Type type;
    public Text label;
    public GameObject field;

    /// <summary>
    /// The widget's RectTransform, read by Width and Height; the label is not counted.
    /// </summary>
    private RectTransform transform;

    /// <summary>
    /// Set by clicking the label; SetActive and EndCreateInstance keep a collapsed widget hidden.
    /// </summary>
    private bool isCollapsed;

    // ---------------------------------------------------------------------------

    public Field(Type type, Text label, GameObject field)
    {
      this.type = type;
      this.label = label;
      this.field = field;

      // Every constructor ends here, so field and its RectTransform are set for each row.
      this.transform = field.GetComponent<RectTransform>();
    }

    // ---------------------------------------------------------------------------

    public Field(FieldInfo field_info, Text label, GameObject field) : this(field_info.FieldType, label, field)
    {
      this.fieldInfo = field_info;
    }

    // ---------------------------------------------------------------------------

    public Field(FieldInfo field_info, UIField field) : this(field_info, null, field.gameObject)
    {
      this.uiField = field;
    }

    // ---------------------------------------------------------------------------

    public Field(Type type, UIField field) : this(type, null, field.gameObject)
    {
      this.uiField = field;
    }

    // ---------------------------------------------------------------------------

    public void SetCollapsable()
    {
      if (this.label != null)
      {
        // Each label click toggles the collapsed state.
        EventTriggerExtended event_trigger = this.label.gameObject.AddComponent<EventTriggerExtended>();
        event_trigger.AddEntry(EventTriggerType.PointerClick, this.Collapse);
      }
      this.isCollapsed = false;
    }

    // ---------------------------------------------------------------------------

    public void SetParent(Transform transform)
    {
      if (this.label != null)
      {
        this.label.transform.SetParent(transform, false);
      }
      // Passing false keeps the local layout values rather than the world position.
      this.field.transform.SetParent(transform, false);
    }

    // ---------------------------------------------------------------------------

    public void SetActive(bool is_active)
    {
      if (this.label != null)
      {
        this.label.gameObject.SetActive(is_active);
      }
      // Showing a row again leaves a collapsed widget hidden.
      if (!this.isCollapsed)
      {
        this.field.SetActive(is_active);
      }
    }

    // ---------------------------------------------------------------------------

    public void BeginCreateInstance()
    {
      // Activates the widget even when it is collapsed; EndCreateInstance restores the collapsed
      // state, so the pair must bracket each read.
      this.field.SetActive(true);
    }

    // ---------------------------------------------------------------------------

    public void EndCreateInstance()
    {
      this.field.SetActive(!this.isCollapsed);
    }

    // ---------------------------------------------------------------------------

    private void Collapse(BaseEventData event_data)
    {
      this.isCollapsed = !this.isCollapsed;
      this.field.SetActive(!this.isCollapsed);
    }

    // ---------------------------------------------------------------------------

    public float Width
    {
      get { return this.transform.sizeDelta.x; }
    }

    public float Height
    {
      get { return this.transform.sizeDelta.y; }
    }
  }
}

// ===========================================================================

public class SerializableArrayUI : BaseSerializableUI
{
  /// <summary>
  /// Null when Populate is given a type that is not an array.
  /// </summary>
  private Type elementType;
  private Button button;

  public override bool Populate(Type type)
  {
    this.elementType = type.GetElementType();
    // Each Populate starts a fresh list; PopulateFromInstance has already destroyed the old rows.
    this.FieldTable = new List<Field>();

    //add a button to create a field
    if (this.button != null)
    {
      this.button.transform.parent = null;
      Destroy(this.button.gameObject);
    }
    this.button = UIComponentFactory.Instance.InstantiateButton("Add");
    this.button.onClick.AddListener(this.OnAddField);
    UIHelper.AddVerticalLayoutElement(this.button.gameObject);
    // The button is parented before any element row, so the vertical layout puts it above them and
    // new rows append below.
    this.button.transform.SetParent(this.transform, false);

    // When populated from a type alone, the array starts with no rows.
    if (Instance != null && this.Instance.GetType().IsArray == true)
    {
      //create the fields from the instance
      Array instance_array = (Array)this.Instance;
      // Primitive and enum elements each get one widget; other elements get a nested
      // SerializableObjectUI labelled with its index.
      if (elementType.IsPrimitive || elementType.IsEnum)
      {
        foreach (object instance_element in instance_array)
        {
          this.CreatePrimitiveField(instance_element);
        }
      }
      else
      {
        foreach (object instance_element in instance_array)
        {
          this.CreateComplexField<SerializableObjectUI>(elementType, FieldTable.Count.ToString(), instance_element);
        }
      }
    }
    return true;
  }

  // ---------------------------------------------------------------------------

  private void OnAddField()
  {
    if (this.elementType.IsPrimitive == true || this.elementType.IsEnum)
    {
      this.CreatePrimitiveField();
    }
    else
    {
      this.CreateComplexField<SerializableObjectUI>(this.elementType, FieldTable.Count.ToString());
    }
    // After adding a row, the root grows to fit it.
    Resize();
  }

  // ---------------------------------------------------------------------------

  private void CreatePrimitiveField(object value = null)
  {
    // The label is the next index: with three rows, the new one is labelled "3".
    UIField field = UIComponentFactory.Instance.InstantiateField(this.FieldTable.Count.ToString(), this.elementType);
    if (field != null)
    {
      if (value != null)
      {
        field.SetValue(value);
      }
      Field instance_field = new Field(this.elementType, field);
      instance_field.SetParent(this.transform);

      this.FieldTable.Add(instance_field);
    }
  }

  // ---------------------------------------------------------------------------

  public override object CreateInstance()
  {
    // int, float and bool get typed arrays; any other primitive element type, such as double,
    // reaches the final return null.
    if (elementType.IsPrimitive == true)
    {
      if (elementType == typeof(int))
      {
        return this.CreateIntArray();
      }
      else if (elementType == typeof(float))
      {
        return this.CreateFloatArray();
      }
      else if (elementType == typeof(bool))
      {
        return this.CreateBoolArray();
      }
    }
    else if (this.elementType.IsEnum == true)
    {
      return this.CreateArray();
    }
    else
    {
      return this.CreateObjectArray();
    }
    return null;
  }

  // ---------------------------------------------------------------------------

  private object CreateIntArray()
  {
    int[] array = new int[this.FieldTable.Count];
    int i = 0;
    foreach (Field field in this.FieldTable)
    {
      field.BeginCreateInstance();
      array[i] = field.uiField.GetValue<int>();
      field.EndCreateInstance();
      ++i;
    }
    return array;
  }

  // ---------------------------------------------------------------------------

  private object CreateFloatArray()
  {
    float[] array = new float[this.FieldTable.Count];
    int i = 0;
    foreach (Field field in this.FieldTable)
    {
      field.BeginCreateInstance();
      array[i] = this.FieldTable[i].uiField.GetValue<float>();
      field.EndCreateInstance();
      ++i;
    }
    return array;
  }

  // ---------------------------------------------------------------------------

  private object CreateBoolArray()
  {
    bool[] array = new bool[this.FieldTable.Count];
    int i = 0;
    foreach (Field field in this.FieldTable)
    {
      field.BeginCreateInstance();
      array[i] = this.FieldTable[i].uiField.GetValue<bool>();
      field.EndCreateInstance();
      ++i;
    }
    return array;
  }

  // ---------------------------------------------------------------------------

  private object CreateArray()
  {
    // Array.CreateInstance with the element type gives a typed array, such as an enum array,
    // rather than object[].
    System.Array instance = System.Array.CreateInstance(this.elementType, this.FieldTable.Count);
    int i = 0;
    foreach (Field field in this.FieldTable)
    {
      field.BeginCreateInstance();
      instance.SetValue(field.uiField.GetValue(this.elementType), i);
      field.EndCreateInstance();
      ++i;
    }
    return instance;
  }

  // ---------------------------------------------------------------------------

  private object CreateObjectArray()
  {
    // Each element is rebuilt by its nested panel, and the Begin/End pair keeps a collapsed panel
    // active while it is read.
    System.Array instance = System.Array.CreateInstance(this.elementType, this.FieldTable.Count);
    int i = 0;
    foreach (Field field in this.FieldTable)
    {
      SerializableObjectUI serializable_object = field.field.GetComponent<SerializableObjectUI>();
      field.BeginCreateInstance();
      object instance_element = serializable_object.CreateInstance();
      field.EndCreateInstance();
      instance.SetValue(instance_element, i);
      ++i;
    }
    return instance;
  }
}
