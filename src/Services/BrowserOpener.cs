using UnityEngine;

namespace RenriLia.Services
{
    public class BrowserOpener: MonoBehaviour
    {
        [SerializeField] bool platformDependMode;
        [SerializeField, ConditionalField("platformDependMode")] string androidURL;
        [SerializeField, ConditionalField("platformDependMode")] string iosURL;

        public void OpenURL(string url)
        {
            Application.OpenURL(url);
        }

        public void OpenPlatformDependURL()
        {
            // Both URLs are dereferenced here, so both must be assigned even when only one
            // platform is used.
            if (androidURL.Length == 0 && iosURL.Length == 0)
                return;

#if UNITY_IOS
            // On iOS prefers the iOS URL; the Android one is only used when the iOS one is empty.
            OpenURL(iosURL.Length > 0 ? iosURL : androidURL);
#else
            // Prefers the Android URL whenever one is set; the iOS URL is only used when the
            // Android one is empty.
            OpenURL(androidURL.Length > 0 ? androidURL : iosURL);
#endif
        }
    }
}
