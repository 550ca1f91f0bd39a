/*
 * Switches a small status panel between its three text objects in response to FirebaseSystem's
 * static testing-data events: a local save shows only the saved-locally text, a successful send
 * shows only the success text, and both hide the wait text.
 */
using RenriLia.Services;
using UnityEngine;

namespace RenriLia.Miscellaneous
{
    public class TestingDataProgressPanel : MonoBehaviour
    {
        [SerializeField]
        private GameObject successText;

        [SerializeField]
        private GameObject savedLocalText;

        [SerializeField]
        private GameObject waitText;

        private void Awake()
        {
            FirebaseSystem.OnTestingDataSavedLocal += ShowSavedLocal;
            FirebaseSystem.OnTestingDataSent += ShowSuccess;
        }
        /// <summary>
        /// The events are static, so unsubscribing here keeps them from calling into this component
        /// after it is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            FirebaseSystem.OnTestingDataSavedLocal -= ShowSavedLocal;
            FirebaseSystem.OnTestingDataSent -= ShowSuccess;
        }
        private void ShowSuccess()
        {
            successText.SetActive(true);
            savedLocalText.SetActive(false);
            waitText.SetActive(false);
        }
        private void ShowSavedLocal()
        {
            successText.SetActive(false);
            savedLocalText.SetActive(true);
            waitText.SetActive(false);
        }
    }
}
