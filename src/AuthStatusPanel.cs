/*
 * Sets up an account status panel each time it is enabled. When authorized, it shows the sign-in
 * provider's icon, a localized label, the provider name and the player ID. When not authorized, it
 * shows an error line and no icon. CopyText puts whatever the text currently shows on the
 * clipboard.
 */
using RenriLia.Data.Localization;
using RenriLia.Services;
using UnityEngine;
using UnityEngine.UI;

public class AuthStatusPanel : MonoBehaviour
{
    [SerializeField] private Image authProviderImage;
    [SerializeField] private Text authStatusText;
    [SerializeField] private string authWithLocID;
    [SerializeField] private Sprite[] providerSprites;
    
    private void OnEnable()
    {
        if (FirebaseSystem.instance.isAuthorized)
        {
            var provider = FirebaseSystem.instance.CurrentAuthProvider;
            var providerName = string.Empty;

            // Only Google and Facebook have icons, at providerSprites indices 0 and 1, so the
            // array needs at least two entries. Any other provider shows "None" and clears the
            // icon.
            switch (provider)
            {
                case FirebaseSystem.FirebaseAuthProvider.Google:
                    providerName = "Google";
                    authProviderImage.sprite = providerSprites[0];
                    break;
                case FirebaseSystem.FirebaseAuthProvider.Facebook:
                    providerName = "Facebook";
                    authProviderImage.sprite = providerSprites[1];
                    break;
                default:
                    providerName = "None";
                    authProviderImage.sprite = null;
                    break;
            }
            
            authStatusText.text = $"{LocalizationManager.instance.GetLocalizedValue(authWithLocID)} {providerName}\n ID:{FirebaseSystem.instance.GetPlayerID()}";
        }
        else
        {
            authStatusText.text = "Error! Not Authorized!";
            authProviderImage.sprite = null;
        }
    }

    public void CopyText()
    {
        UniClipboard.SetText(authStatusText.text);
    }
}
