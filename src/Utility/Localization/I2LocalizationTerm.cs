using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Utility.Localization
{
    /// <summary>
    /// An I2 Localization term named in code. It is localized through LocalizationManager in the
    /// current language; a term that has no translation there shows as the term itself.
    /// </summary>
    [Serializable]
    public class I2LocalizationTerm : ILocalizationTerm
    {
        [SerializeField]
        private string term;

        public I2LocalizationTerm(string term)
        {
            this.term = term;
        }

        public string Term
        {
            get { return this.term; }
        }

        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(this.term); }
        }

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
            return TryLocalize(out translation) ? translation : this.term;
        }

        public bool TryLocalize(out string translation)
        {
            translation = IsEmpty ? null : LocalizationManager.GetTranslation(this.term);
            return translation != null;
        }

        public override string ToString()
        {
            return this.term;
        }
    }
}
