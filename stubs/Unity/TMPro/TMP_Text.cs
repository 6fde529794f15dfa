// Stand-in of TextMeshPro: TMP_Text, TextMeshProUGUI, TextMeshPro (plain data holders, nothing is drawn).
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16, SmallCaps = 32, Strikethrough = 64 }

    public class TMP_Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        /// <summary>The alpha of color.</summary>
        public float alpha { get { return color.a; } set { Color c = color; c.a = value; color = c; } }
        public FontStyles fontStyle { get; set; }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
