using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Utility.Localization;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game's localization terms over I2's LocalizationManager, and the language page.
    /// </summary>
    public class LocalizationTests : EngineTest
    {
        public override void Dispose()
        {
            LocalizationManager.CurrentLanguage = "English";
            base.Dispose();
        }

        [Fact]
        public void ATermLocalizesInTheCurrentLanguageAndAnUnknownOneShowsItself()
        {
            var back = new I2LocalizationTerm("BACK");
            Text label = new GameObject("Label").AddComponent<Text>();

            LocalizationManager.CurrentLanguage = "Portuguese (Brazil)";
            back.ApplyToText(label);
            Assert.Equal("Voltar", label.text);

            LocalizationManager.CurrentLanguage = "English";
            back.ApplyToText(label);
            Assert.Equal("Back", label.text);

            // A text that is no term (Potion passes localized text on) stays as it is, and Apply
            // leaves the label to the caller.
            var unknown = new I2LocalizationTerm("Nothing happened");
            Assert.Equal("Nothing happened", unknown.Localize());
            Assert.False(unknown.Apply(label.gameObject));
            Assert.Equal("Back", label.text);
            Assert.Equal("Nothing happened", new LocalizedPagerItem(unknown).ToString());
        }

        [Fact]
        public void EveryTermTheCodeNamesHasATextInEveryLanguage()
        {
            string[] terms = { "AT MAX VALUE", "BACK", "BACK TO MENU", "CANCEL", "CONNECT", "CONTINUE", "EQUIP", "FEEDBACK_FULL",
                "FRAGS", "FREE", "Fullscreen", "ITEM IN POSSESSION", "JOIN", "MAIN MENU", "PONG", "RANDOM", "ROUNDS", "SELECT",
                "SHAMAN STRENGHT", "UNEQUIP", "Windowed", "∞" };
            foreach (string language in LocalizationManager.GetAllLanguages())
            {
                LocalizationManager.CurrentLanguage = language;
                foreach (string term in terms)
                {
                    Assert.True(new I2LocalizationTerm(term).TryLocalize(out _), term + " in " + language);
                }
                foreach (var field in typeof(GALNOTIA.Session.UserStrings).GetFields())
                {
                    var term = (ILocalizationTerm)field.GetValue(null);
                    Assert.True(term.TryLocalize(out _), term.Term + " in " + language);
                }
                foreach (ScriptableLocalizationTermBase term in Resources.LoadAll<ScriptableLocalizationTermBase>("UI/Terms"))
                {
                    Assert.True(term.TryLocalize(out _), term.Term + " in " + language);
                }
            }
        }
    }
}
