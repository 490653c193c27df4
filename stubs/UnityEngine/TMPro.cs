// Stands in for TextMesh Pro: text components that keep their text, colour, font and material, font assets and the input field.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
        public Material material = new Material(Shader.Find("TextMeshPro/Distance Field"));
    }

    public static class TMP_Settings
    {
        /// <summary>The font new text components start with.</summary>
        public static TMP_FontAsset defaultFontAsset { get; } = ScriptableObject.CreateInstance<TMP_FontAsset>();
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        private TMP_FontAsset _font = TMP_Settings.defaultFontAsset;
        private Material _fontMaterial;

        public virtual string text { get; set; } = "";

        /// <summary>A new font also brings its own material.</summary>
        public TMP_FontAsset font
        {
            get { return _font; }
            set
            {
                if (_font != value)
                {
                    _font = value;
                    _fontMaterial = null;
                }
            }
        }

        /// <summary>This text's own copy of its font's material, made on first use.</summary>
        public Material fontMaterial
        {
            get { return _fontMaterial ?? (_fontMaterial = _font != null ? new Material(_font.material) : null); }
            set { _fontMaterial = value; }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        public string text { get; set; } = "";
    }
}
