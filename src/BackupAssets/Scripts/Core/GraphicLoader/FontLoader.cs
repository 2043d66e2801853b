/*
 * Assigns TextMeshPro font assets loaded from Resources to the listed text components on enable,
 * and removes them again on disable. Entries are grouped by AssetPath so each font loads once and
 * is shared by every text that names it. A path that fails to load is skipped, leaving those texts
 * unchanged.
 */
using System.Linq;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.GraphicLoader
{
    [ExecuteInEditMode]
    public class FontLoader : MonoBehaviour
    {
        [System.Serializable]
        public class TMPTextList : KVPList<TMP_Text, FontAsset> { }

        [System.Serializable]
        public class FontAsset
        {
            public string AssetPath;
            public string FontName;
            public bool Ignore;
        }

        public bool IncludeInactive;
        public bool Disabled;
        
        public TMPTextList Texts;
        
        public void LoadFonts()
        {
            if (Texts == null)
                return;

            var fontsArr = Texts.Select(x => x.Value.AssetPath).Distinct().ToArray();
            foreach (var fontName in fontsArr)
            {
                var tempPath = fontName;
                var elements = Texts.Where(x => x.Value.AssetPath == tempPath);

                var font = Resources.Load<TMP_FontAsset>(fontName);
                if(font == null)
                    continue;
                
                foreach (var element in elements)
                {
                    element.Key.font = font;
                }
            }
        }

        private void OnEnable()
        {
            if (Disabled)
                return;
            LoadFonts();
        }

        private void OnDisable()
        {
            if (Disabled)
                return;

            foreach (var element in Texts)
            {
                element.Key.font = null;
            }
            // Once no text references the fonts, this lets Unity release loaded assets that
            // nothing else holds.
            Resources.UnloadUnusedAssets();
        }
    }
}
