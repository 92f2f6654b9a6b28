using UnityEngine;
using UnityEngine.UI;

namespace Utility.Localization
{
    /// <summary>
    /// A localization term kept as an asset, so items, dialogs and buttons can name their texts in
    /// the inspector. Subclasses give the term and its translation; a term without a translation
    /// shows as the term itself.
    /// </summary>
    public abstract class ScriptableLocalizationTermBase : ScriptableObject, ILocalizationTerm
    {
        public abstract string Term { get; }

        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(Term); }
        }

        public abstract bool TryLocalize(out string translation);

        public bool Apply(GameObject game_object)
        {
            return LocalizationTermText.Apply(this, game_object);
        }

        public void ApplyToText(Text text)
        {
            text.text = Localize();
        }

        public void ApplyToTextFormatted(Text text, params object[] args)
        {
            text.text = LocalizationTermText.Format(this, args);
        }

        public string Localize()
        {
            return LocalizationTermText.Localize(this);
        }
    }
}
