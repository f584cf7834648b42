// Replacement for I2 Localization's ScriptLocalization: the terms' texts in the current language, read from terms.tsv next to the running assembly.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace I2.Loc
{
    /// <summary>
    /// Texts come only from the English column of terms.tsv, loaded on first use, and an unknown
    /// term logs a warning and gives an empty string; I2's own ScriptLocalization follows the
    /// language currently chosen in LocalizationManager.
    /// </summary>
    public static class ScriptLocalization
    {
        const string Language = "English";
        static Dictionary<string, string> terms;

        public static string Get(string Term)
        {
            if (terms == null)
                terms = LoadTerms();
            string text;
            if (Term != null && terms.TryGetValue(Term, out text))
                return text;
            Debug.LogWarning("Localization: unknown term " + Term);
            return string.Empty;
        }

        static Dictionary<string, string> LoadTerms()
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            string path = Path.Combine(AppContext.BaseDirectory, "terms.tsv");
            string[] lines = File.Exists(path) ? File.ReadAllLines(path) : new string[0];
            int column = lines.Length > 0 ? Array.IndexOf(lines[0].Split('\t'), Language) : -1;
            if (column < 1)
            {
                Debug.LogWarning("Localization: no " + Language + " column in " + path);
                return result;
            }
            for (int i = 1; i < lines.Length; i++)
            {
                string[] cells = lines[i].Split('\t');
                if (cells.Length > column && cells[0].Length > 0)
                    result[cells[0]] = cells[column].Replace("\\n", "\n");
            }
            return result;
        }

        internal static void Reset()
        {
            terms = null;
        }
    }
}
