// Replacement of I2 Localization, written from the game's callers: a language button's component, naming the
// language it selects.
using UnityEngine;

namespace I2.Loc
{
    /// <summary>
    /// Names one language (_Language, as in the translation file's header) and makes it current
    /// on ApplyLanguage, or on OnClick from a button.
    /// </summary>
    public class SetLanguage : MonoBehaviour
    {
        public string _Language;

        /// <summary>
        /// Makes _Language the current language; an unknown language changes nothing.
        /// </summary>
        public void ApplyLanguage()
        {
            if (LocalizationManager.HasLanguage(this._Language))
            {
                LocalizationManager.CurrentLanguage = this._Language;
            }
        }

        public void OnClick()
        {
            ApplyLanguage();
        }
    }
}
