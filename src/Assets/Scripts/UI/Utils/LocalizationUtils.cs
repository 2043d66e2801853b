/*
 * Reshapes Arabic text for display. A table, built once, maps each base letter to the code of its
 * isolated presentation form. FixArabicString adds 0 to 3 to that code (isolated, final, initial,
 * medial), depending on whether the letter joins the previous letter, the next letter, or both. A
 * null text throws when Length is read.
 */
using System.Collections.Generic;
using System.Text;

namespace Assets.Scripts.UI.Utils
{
    public static class LocalizationUtils
    {
        private const string ARABIC_LANGUAGE = "AR";
        private const char HAMZA = '\u0621';
        private const char LAM = '\u0644';
        private const string RIGHT_JOINING = "\u0622\u0623\u0624\u0625\u0627\u0629\u062F\u0630\u0631\u0632\u0648\u0649";
        private const string LAM_ALEF = "\u0622\u0623\u0625\u0627";

        private static readonly Dictionary<char, int> IsolatedForms = CreateIsolatedForms();

        public static bool IsCurrentLanguageArabic()
        {
            // This is true only when the stored choice is AR and AR has been added to
            // Language.languageFilter, because CurrentLanguage falls back to EN otherwise.
            return Language.CurrentLanguage() == ARABIC_LANGUAGE;
        }

        // Replaces Arabic letters by their joined presentation forms (isolated, final, initial, medial; lam-alef ligatures).
        public static string FixArabicString(string text)
        {
            StringBuilder result = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                int isolated;
                // Letters outside the table are copied unchanged. Hamza is also copied unchanged,
                // since it never joins.
                if (!IsolatedForms.TryGetValue(c, out isolated) || c == HAMZA)
                {
                    result.Append(c);
                    continue;
                }
                bool joinsPrevious = i > 0 && JoinsNext(text[i - 1]);
                if (c == LAM && i + 1 < text.Length && LAM_ALEF.IndexOf(text[i + 1]) >= 0)
                {
                    // A lam followed by one of the four alefs becomes one ligature, and ++i skips
                    // the alef. Each alef has two codes from 0xFEF5, and the second is used when
                    // the lam joins the previous letter. Example: the second alef after a joining
                    // lam gives 0xFEF5 + 2 + 1 = 0xFEF8.
                    result.Append((char)(0xFEF5 + 2 * LAM_ALEF.IndexOf(text[++i]) + (joinsPrevious ? 1 : 0)));
                    continue;
                }
                bool joinsNext = JoinsNext(c) && i + 1 < text.Length && IsolatedForms.ContainsKey(text[i + 1]) && text[i + 1] != HAMZA;
                result.Append((char)(isolated + (joinsPrevious && joinsNext ? 3 : joinsNext ? 2 : joinsPrevious ? 1 : 0)));
            }
            return result.ToString();
        }

        private static bool JoinsNext(char c)
        {
            return IsolatedForms.ContainsKey(c) && c != HAMZA && RIGHT_JOINING.IndexOf(c) < 0;
        }

        private static Dictionary<char, int> CreateIsolatedForms()
        {
            Dictionary<char, int> forms = new Dictionary<char, int>();
            int form = 0xFE80;
            for (char c = HAMZA; c <= '\u064A'; c++)
            {
                if (c < '\u063B' || c > '\u0640')
                {
                    forms[c] = form;
                    // Hamza takes one code, right-joining letters take two and the rest take four.
                    // So U+0622 starts at 0xFE81 and U+0623 starts at 0xFE83.
                    form += c == HAMZA ? 1 : RIGHT_JOINING.IndexOf(c) >= 0 ? 2 : 4;
                }
            }
            return forms;
        }
    }
}
