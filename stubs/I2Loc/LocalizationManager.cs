// Replacement of I2 Localization, written from the game's callers: the current language and the translations,
// read from the plain file Assets/Resources/I2Languages.csv (first line "Key,<Language1>,<Language2>...", then
// one line per term; quoted fields may hold commas, quotes ("") and line breaks).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    /// <summary>
    /// Holds the languages and terms of Resources "I2Languages" (loaded on first use) and the
    /// current language, which starts as the file's first language.
    /// </summary>
    public static class LocalizationManager
    {
        /// <summary>
        /// Resources path of the translation file.
        /// </summary>
        public const string SourcePath = "I2Languages";

        private static List<string> languages;
        private static Dictionary<string, string[]> terms;
        private static string currentLanguage;

        /// <summary>
        /// Where translations' {[NAME]} parameters are looked up, in order.
        /// </summary>
        public static readonly List<ILocalizationParamsManager> ParamManagers = new List<ILocalizationParamsManager>();

        /// <summary>
        /// Raised after the current language changed.
        /// </summary>
        public static event Action OnLocalizeEvent;

        /// <summary>
        /// The language translations are given in. Setting a language that the file does not have
        /// changes nothing; a different letter case is taken as the file's spelling.
        /// </summary>
        public static string CurrentLanguage
        {
            get
            {
                EnsureSources();
                return currentLanguage;
            }
            set
            {
                EnsureSources();
                int index = IndexOfLanguage(value);
                if (index < 0)
                {
                    return;
                }
                string language = languages[index];
                if (language != currentLanguage)
                {
                    currentLanguage = language;
                    if (OnLocalizeEvent != null)
                    {
                        OnLocalizeEvent();
                    }
                }
            }
        }

        public static List<string> GetAllLanguages()
        {
            EnsureSources();
            return new List<string>(languages);
        }

        public static bool HasLanguage(string language)
        {
            EnsureSources();
            return IndexOfLanguage(language) >= 0;
        }

        public static List<string> GetTermsList()
        {
            EnsureSources();
            return new List<string>(terms.Keys);
        }

        /// <summary>
        /// The term's text in the current language with its parameters filled in, or null when
        /// the term is unknown or has no text in that language.
        /// </summary>
        public static string GetTranslation(string Term)
        {
            string translation;
            if (TryGetTranslation(Term, out translation))
            {
                return translation;
            }
            return null;
        }

        public static bool TryGetTranslation(string Term, out string Translation)
        {
            Translation = null;
            EnsureSources();
            int index = IndexOfLanguage(currentLanguage);
            string[] texts;
            if (Term == null || index < 0 || !terms.TryGetValue(Term, out texts) || index >= texts.Length || string.IsNullOrEmpty(texts[index]))
            {
                return false;
            }
            Translation = texts[index];
            ApplyLocalizationParams(ref Translation);
            return true;
        }

        /// <summary>
        /// Replaces each {[NAME]} whose value a ParamManagers entry gives; others stay as they are.
        /// </summary>
        public static void ApplyLocalizationParams(ref string translation)
        {
            if (string.IsNullOrEmpty(translation) || ParamManagers.Count == 0)
            {
                return;
            }
            int start = translation.IndexOf("{[", StringComparison.Ordinal);
            while (start >= 0)
            {
                int end = translation.IndexOf("]}", start + 2, StringComparison.Ordinal);
                if (end < 0)
                {
                    return;
                }
                string name = translation.Substring(start + 2, end - start - 2);
                string value = null;
                foreach (ILocalizationParamsManager manager in ParamManagers)
                {
                    value = manager.GetParameterValue(name);
                    if (value != null)
                    {
                        break;
                    }
                }
                if (value != null)
                {
                    translation = translation.Substring(0, start) + value + translation.Substring(end + 2);
                    start = translation.IndexOf("{[", start + value.Length, StringComparison.Ordinal);
                }
                else
                {
                    start = translation.IndexOf("{[", end + 2, StringComparison.Ordinal);
                }
            }
        }

        /// <summary>
        /// Reads the translation file again (for instance after Headless.ResourcesPath changed).
        /// The current language is kept when the file still has it, otherwise it becomes the
        /// file's first language.
        /// </summary>
        public static void UpdateSources()
        {
            TextAsset source = Resources.Load<TextAsset>(SourcePath);
            LoadSource(source == null ? string.Empty : source.text);
        }

        private static void EnsureSources()
        {
            if (terms == null)
            {
                UpdateSources();
            }
        }

        private static void LoadSource(string csv_text)
        {
            List<string> new_languages = new List<string>();
            Dictionary<string, string[]> new_terms = new Dictionary<string, string[]>();
            List<List<string>> rows = ParseCsv(csv_text);
            if (rows.Count > 0)
            {
                List<string> header = rows[0];
                for (int i = 1; i < header.Count; i++)
                {
                    new_languages.Add(header[i].Trim());
                }
                for (int r = 1; r < rows.Count; r++)
                {
                    List<string> row = rows[r];
                    if (row.Count == 0 || string.IsNullOrEmpty(row[0]))
                    {
                        continue;
                    }
                    string[] texts = new string[new_languages.Count];
                    for (int i = 0; i < texts.Length && i + 1 < row.Count; i++)
                    {
                        texts[i] = row[i + 1];
                    }
                    new_terms[row[0]] = texts;
                }
            }
            languages = new_languages;
            terms = new_terms;
            if (IndexOfLanguage(currentLanguage) < 0)
            {
                currentLanguage = languages.Count > 0 ? languages[0] : null;
            }
        }

        private static int IndexOfLanguage(string language)
        {
            if (language == null || languages == null)
            {
                return -1;
            }
            for (int i = 0; i < languages.Count; i++)
            {
                if (string.Equals(languages[i], language, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Rows of fields. A field in double quotes may hold commas, line breaks and "" for one
        /// quote. Empty lines are skipped.
        /// </summary>
        private static List<List<string>> ParseCsv(string text)
        {
            List<List<string>> rows = new List<List<string>>();
            List<string> row = new List<string>();
            StringBuilder field = new StringBuilder();
            bool in_quotes = false;
            bool row_has_content = false;
            if (text.Length > 0 && text[0] == '\uFEFF')
            {
                text = text.Substring(1);
            }
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (in_quotes)
                {
                    if (c == '"')
                    {
                        if (i + 1 < text.Length && text[i + 1] == '"')
                        {
                            field.Append('"');
                            i++;
                        }
                        else
                        {
                            in_quotes = false;
                        }
                    }
                    else
                    {
                        field.Append(c);
                    }
                }
                else if (c == '"')
                {
                    in_quotes = true;
                    row_has_content = true;
                }
                else if (c == ',')
                {
                    row.Add(field.ToString());
                    field.Clear();
                    row_has_content = true;
                }
                else if (c == '\r' || c == '\n')
                {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                    {
                        i++;
                    }
                    if (row_has_content || field.Length > 0)
                    {
                        row.Add(field.ToString());
                        rows.Add(row);
                    }
                    row = new List<string>();
                    field.Clear();
                    row_has_content = false;
                }
                else
                {
                    field.Append(c);
                    row_has_content = true;
                }
            }
            if (row_has_content || field.Length > 0)
            {
                row.Add(field.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }
}
