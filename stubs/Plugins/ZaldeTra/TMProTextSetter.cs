// Stands in for ZaldeTra Localization's TextMeshPro support: writes a text to a TMP_Text.
using UnityEngine;

namespace ZaldeTra.Localization.Supporting.TMPro
{
    public static class TMProTextSetter
    {
        /// <summary>
        /// Sets the text of the object's TMP_Text; false when it has none.
        /// </summary>
        public static bool TrySetText(GameObject target, string text)
        {
            var label = target.GetComponent<global::TMPro.TMP_Text>();
            if (label == null)
            {
                return false;
            }
            label.text = text;
            return true;
        }
    }
}
