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
