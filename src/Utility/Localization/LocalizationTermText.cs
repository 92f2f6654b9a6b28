using UnityEngine;
using UnityEngine.UI;

namespace Utility.Localization
{
    /// <summary>
    /// What every ILocalizationTerm does with its translation, whether the term is named in code or kept as an
    /// asset: a term without a translation shows as the term itself.
    /// </summary>
    internal static class LocalizationTermText
    {
        /// <summary>
        /// Sets the Text of game_object to the translation. Returns false, leaving the text as it is, when the
        /// object has no Text or the term has no translation.
        /// </summary>
        internal static bool Apply(ILocalizationTerm term, GameObject game_object)
        {
            Text text = game_object == null ? null : game_object.GetComponent<Text>();
            string translation;
            if (text == null || !term.TryLocalize(out translation))
            {
                return false;
            }
            text.text = translation;
            return true;
        }

        /// <summary>
        /// Without arguments the text is kept as it is, so the braces of {[PARAM]} parameters that were not
        /// filled in don't break it.
        /// </summary>
        internal static string Format(ILocalizationTerm term, object[] args)
        {
            return args == null || args.Length == 0 ? term.Localize() : string.Format(term.Localize(), args);
        }

        /// <summary>
        /// The translation in the current language, or the term itself when there is none.
        /// </summary>
        internal static string Localize(ILocalizationTerm term)
        {
            string translation;
            return term.TryLocalize(out translation) ? translation : term.Term;
        }
    }
}
