/*
 * Parses a language XML once in the constructor into maps from sheet name to key to text, then
 * answers every lookup from memory.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Assets.Scripts.Utilities
{
    // A language file: <language><sheet name="..."><text key="...">...</text></sheet></language>
    public class LanguageFile
    {
        private readonly Dictionary<string, Dictionary<string, string>> _sheets = new Dictionary<string, Dictionary<string, string>>();

        public LanguageFile(string xml)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            // Only direct children are read. A repeated sheet name or key keeps the last one, and
            // malformed XML throws from LoadXml.
            foreach (XmlElement sheet in document.DocumentElement.SelectNodes("sheet"))
            {
                Dictionary<string, string> texts = new Dictionary<string, string>();
                foreach (XmlElement text in sheet.SelectNodes("text"))
                {
                    texts[text.GetAttribute("key")] = text.InnerText;
                }
                _sheets[sheet.GetAttribute("name")] = texts;
            }
        }

        public bool TryGet(string sheet, string key, out string text)
        {
            text = null;
            Dictionary<string, string> texts;
            if (sheet != null)
            {
                return _sheets.TryGetValue(sheet, out texts) && texts.TryGetValue(key, out text);
            }
            // Without a sheet, the first sheet holding the key wins, in the dictionary's
            // enumeration order. A key present in several sheets may therefore resolve to any of
            // them.
            texts = _sheets.Values.FirstOrDefault(t => t.ContainsKey(key));
            return texts != null && texts.TryGetValue(key, out text);
        }
    }
}
