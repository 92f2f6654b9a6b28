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

        /// <summary>
        /// Sets the Text of game_object to the translation. Returns false, leaving the text as it
        /// is, when the object has no Text or the term has no translation.
        /// </summary>
        public bool Apply(GameObject game_object)
        {
            Text text = game_object == null ? null : game_object.GetComponent<Text>();
            string translation;
            if (text == null || !TryLocalize(out translation))
            {
                return false;
            }
            text.text = translation;
            return true;
        }

        public void ApplyToText(Text text)
        {
            text.text = Localize();
        }

        public void ApplyToTextFormatted(Text text, params object[] args)
        {
            // Without arguments the text is kept as it is, so the braces of {[PARAM]} parameters
            // that were not filled in don't break it.
            text.text = args == null || args.Length == 0 ? Localize() : string.Format(Localize(), args);
        }

        /// <summary>
        /// The translation in the current language, or the term itself when there is none.
        /// </summary>
        public string Localize()
        {
            string translation;
            return TryLocalize(out translation) ? translation : Term;
        }
    }
}
