/// <summary>
/// The kinds of UI object UIComponentFactory.Instantiate builds for the editors.
/// </summary>
public enum UIComponentType
{
    BuiltinPanel,
    BuiltinText,
    BuiltinButton,
    BuiltinToggle,
    BuiltinInputField,
    Window,
    ComboBox,
    MenuBar,
    Item,
    Toggle,
    Range
}
