/// <summary>
/// Which axes UIComponentFactory.Stretch makes a RectTransform fill its parent on.
/// </summary>
public enum UIComponentStretch
{
    HorizontalAndVertical,
    Horizontal,
    Vertical
}
