// Engine stand-in: VerticalLayoutGroup of UnityEngine.UI, plain and headless: holds values and raises events, draws nothing.
namespace UnityEngine.UI
{
    /// <summary>
    /// Lays its children out in a column in Unity; here the settings are only held.
    /// </summary>
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected VerticalLayoutGroup()
        {
        }
    }
}
