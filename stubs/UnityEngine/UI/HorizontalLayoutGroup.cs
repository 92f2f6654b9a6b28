// Engine stand-in: HorizontalLayoutGroup of UnityEngine.UI, plain and headless: holds values and raises events, draws nothing.
namespace UnityEngine.UI
{
    /// <summary>
    /// Lays its children out in a row in Unity; here the settings are only held.
    /// </summary>
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected HorizontalLayoutGroup()
        {
        }
    }
}
