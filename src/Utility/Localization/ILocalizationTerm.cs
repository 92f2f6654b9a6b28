/*
 * Describes a term that translates to a string or applies itself to UI Text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Utility.Localization
{
    public interface ILocalizationTerm
    {
        string Term { get; }
        bool IsEmpty { get; }
        bool Apply(GameObject game_object);
        void ApplyToText(Text text);
        void ApplyToTextFormatted(Text text, params object[] args);
        string Localize();
        /// <summary>
        /// Try-pattern counterpart of Localize, reporting success as a bool.
        /// </summary>
        bool TryLocalize(out string translation);
    }
}
