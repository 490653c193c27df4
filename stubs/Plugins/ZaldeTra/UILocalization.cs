// Stands in for ZaldeTra Localization's UILocalization: a text component that shows the text of its key.
using UnityEngine;
using ZaldeTra.Localization.Supporting.TMPro;
using ZaldeTra.Localization.Supporting.UGUI;

namespace ZaldeTra.Localization
{
    /// <summary>
    /// Shows LocalizationService's text for its key on the TextMeshPro or uGUI text of its object,
    /// again whenever the key or the language changes.
    /// </summary>
    public class UILocalization : MonoBehaviour
    {
        public string _key;

        public string Key
        {
            get { return _key; }
            set
            {
                _key = value;
                Localize();
            }
        }

        private void OnEnable()
        {
            LanguageManager.LanguageChanged += Localize;
            Localize();
        }

        private void OnDisable()
        {
            LanguageManager.LanguageChanged -= Localize;
        }

        private void Localize()
        {
            string text = LocalizationService.Instance.GetTextByKey(_key);
            if (!TMProTextSetter.TrySetText(gameObject, text))
            {
                UGUITextSetter.TrySetText(gameObject, text);
            }
        }
    }
}
