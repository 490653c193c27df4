// Stands in for ZaldeTra Localization's uGUI support: writes a text to a UnityEngine.UI.Text.
using UnityEngine;

namespace ZaldeTra.Localization.Supporting.UGUI
{
    public static class UGUITextSetter
    {
        /// <summary>
        /// Sets the text of the object's uGUI Text; false when it has none.
        /// </summary>
        public static bool TrySetText(GameObject target, string text)
        {
            var label = target.GetComponent<UnityEngine.UI.Text>();
            if (label == null)
            {
                return false;
            }
            label.text = text;
            return true;
        }
    }
}
