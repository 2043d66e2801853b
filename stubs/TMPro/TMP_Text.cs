// Stand-in for TextMeshPro's text components and assets (TMPro): hold the text and its settings; fonts are art placeholders.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
    }

    public class TMP_ColorGradient : ScriptableObject
    {
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField]
        protected string m_text = "";

        [SerializeField]
        protected TMP_FontAsset m_fontAsset;

        [SerializeField]
        protected Vector4 m_margin;

        [SerializeField]
        protected TMP_ColorGradient m_fontColorGradientPreset;

        [SerializeField]
        protected int m_maxVisibleCharacters = 99999;

        public virtual string text
        {
            get { return m_text; }
            // The setter only stores the string; in TextMeshPro, setting text also marks the mesh
            // and the layout to be rebuilt.
            set { m_text = value ?? ""; }
        }

        public TMP_FontAsset font
        {
            get { return m_fontAsset; }
            set { m_fontAsset = value; }
        }

        public virtual Vector4 margin
        {
            get { return m_margin; }
            set { m_margin = value; }
        }

        public TMP_ColorGradient colorGradientPreset
        {
            get { return m_fontColorGradientPreset; }
            set { m_fontColorGradientPreset = value; }
        }

        public int maxVisibleCharacters
        {
            get { return m_maxVisibleCharacters; }
            set { m_maxVisibleCharacters = value; }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
