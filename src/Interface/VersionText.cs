/*
 * Fills a Text with the app version and the player's Firebase id by replacing placeholder keys in
 * the text it had at Awake. It can also copy the result to the clipboard.
 */
using RenriLia.Services;
using UnityEngine;
using UnityEngine.UI;

namespace RenriLia.Interface
{
    public class VersionText : MonoBehaviour
    {
        [SerializeField] private string versionKey;
        [SerializeField] private string idKey;
        [SerializeField] private string notAuthorizedText;
        private Text thisText;
        private string defaultText;

        private void Awake()
        {
            thisText = GetComponent<Text>();
            defaultText = thisText.text;
        }

        private void OnEnable()
        {
            RefreshInfo();
        }

        public void RefreshInfo()
        {
            // Restoring the Awake text first puts the placeholders back, so each refresh can
            // replace them again. A null id shows notAuthorizedText.
            thisText.text = defaultText;
            string version = Application.version;
            string id = FirebaseSystem.instance.GetPlayerID();
            thisText.text = thisText.text.Replace(versionKey, version);
            thisText.text = thisText.text.Replace(idKey, id ?? notAuthorizedText);
        }

        public void CopyText()
        {
            UniClipboard.SetText(thisText.text);
        }
    }
}
