using System.Collections.Generic;
using GALNOTIA.Session;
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
            // CurrentLanguage is static and shared, so each test leaves it set to English.
            LocalizationManager.CurrentLanguage = "English";
            base.Dispose();
        }

        [Fact]
        public void ATermLocalizesInTheCurrentLanguageAndAnUnknownOneShowsItself()
        {
            var back = new I2LocalizationTerm("BACK");
            Text label = new GameObject("Label").AddComponent<Text>();

            // The language name must match I2's language name exactly.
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
            // Apply returns false for an unknown term and leaves the label's text unchanged.
            Assert.False(unknown.Apply(label.gameObject));
            Assert.Equal("Back", label.text);
            Assert.Equal("Nothing happened", new LocalizedPagerItem(unknown).ToString());
        }

        [Fact]
        public void EveryTermTheCodeNamesHasATextInEveryLanguage()
        {
            // Term keys exactly as the code names them by string; lookup uses these exact
            // spellings.
            string[] terms = { "AT MAX VALUE", "BACK", "BACK TO MENU", "BATTLE_DRAW", "BATTLE_SPAWN_DESTRUCTIBLES", "CANCEL", "CONNECT", "CONTINUE", "EQUIP", "FEEDBACK_FULL",
                "FRAGS", "FREE", "Fullscreen", "ITEM IN POSSESSION", "JOIN", "MAIN MENU", "PONG", "RANDOM", "ROUNDS", "SELECT",
                "SHAMAN STRENGHT", "UNEQUIP", "Windowed", "∞" };
            foreach (string language in LocalizationManager.GetAllLanguages())
            {
                LocalizationManager.CurrentLanguage = language;
                foreach (string term in terms)
                {
                    Assert.True(new I2LocalizationTerm(term).TryLocalize(out _), term + " in " + language);
                }
                // Every public field of UserStrings must be a static ILocalizationTerm, or the
                // cast and GetValue(null) fail.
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

        [Fact]
        public void EveryTermOfTheShippedItemsChestExitAndAchievementsHasATextInEveryLanguage()
        {
            // ItemManager.Instance needs a live instance, and the profile's achievements need a
            // started session.
            UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Managers/ItemManager"));
            Session.OnStart();
            PlayerProfile profile = null;
            // The profile is used right away, so this relies on the callback running before
            // RequestPlayerProfile returns.
            Session.RequestPlayerProfile(requested => profile = requested);
            var chest = Resources.Load<GameObject>("Prefab/Chests/KeyChest").GetComponent<IndestructibleItemContainer>();
            var terms = new List<ILocalizationTerm> { chest.openTerm, chest.conditionTerm, Resources.Load<GameObject>("Prefab/LevelExit/LevelExit").GetComponent<LevelExit>().rideTerm };
            foreach (Item item in ItemManager.Instance.items)
            {
                terms.AddRange(item is Potion potion ? new[] { item.Name, item.Description, potion.noEffectTerm } : new[] { item.Name, item.Description });
            }
            foreach (AchievementBase achievement in profile.Achievements.Achievements)
            {
                terms.AddRange(new[] { achievement.Name, achievement.Description });
            }
            foreach (string language in LocalizationManager.GetAllLanguages())
            {
                LocalizationManager.CurrentLanguage = language;
                foreach (ILocalizationTerm term in terms)
                {
                    // A null term fails with its message instead of throwing a
                    // NullReferenceException.
                    Assert.True(term != null && term.TryLocalize(out _), term?.Term + " in " + language);
                }
            }

            // Spot-checks an actual text, because TryLocalize alone passes for any existing
            // translation.
            ILocalizationTerm kick = ItemManager.Instance.GetItem(ItemType.BOMB_KICK).Name;
            LocalizationManager.CurrentLanguage = "Portuguese (Brazil)";
            Assert.Equal("Chute de Bomba", kick.Localize());
            LocalizationManager.CurrentLanguage = "English";
            Assert.Equal("Bomb Kick", kick.Localize());
        }
    }
}
