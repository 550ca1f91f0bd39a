/*
 * Fills a Text component with the manager's string for its key on Awake, and again whenever
 * ResetValue or SetKey is called.
 */
using UnityEngine;
using UnityEngine.UI;
using RenriLia.Data.Localization;

namespace RenriLia.Data.Localization
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Text))]
    public class LocalizedText : MonoBehaviour
    {
        [SerializeField] private string key;
        [HideInInspector] public Text text;

        private void Awake()
        {
            ResetValue();
        }

        public string GetValue()
        {
            if (LocalizationManager.instance != null)
            {
                return LocalizationManager.instance.GetLocalizedValue(key);
            }
            return null;
        }

        public void ResetValue()
        {
            if (ReferenceEquals(text, null))
            {
                text = GetComponent<Text>();
            }

            // Without a LocalizationManager the text is set to null; an unknown key shows the
            // manager's placeholder.
            text.text = GetValue();
        }

        public void SetKey(string newKey)
        {
            key = newKey;
            ResetValue();
        }
    }
}
