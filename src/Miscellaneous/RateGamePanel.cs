/*
 * Opens the Android store page when that link is set, and in either case stores hadRatedTheGame as
 * 1 in PlayerPrefs.
 */
using UnityEngine;

namespace RenriLia.Miscellaneous
{

    public class RateGamePanel : MonoBehaviour
    {

        [SerializeField] private string androidMarketLink;
        [SerializeField] private string iosMarketLink;


        public void OpenMarketPage()
        {
            if (androidMarketLink.Length > 0)
                Application.OpenURL(androidMarketLink);

            PlayerPrefs.SetInt("hadRatedTheGame", 1);
        }
    }
}
