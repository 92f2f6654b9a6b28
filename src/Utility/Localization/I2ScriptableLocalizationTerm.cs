using I2.Loc;
using UnityEngine;

namespace Utility.Localization
{
    /// <summary>
    /// An I2 Localization term kept as an asset, localized through LocalizationManager in the
    /// current language.
    /// </summary>
    public class I2ScriptableLocalizationTerm : ScriptableLocalizationTermBase
    {
        [SerializeField]
        private string term;

        public override string Term
        {
            get { return this.term; }
        }

        public override bool TryLocalize(out string translation)
        {
            translation = IsEmpty ? null : LocalizationManager.GetTranslation(this.term);
            return translation != null;
        }
    }
}
