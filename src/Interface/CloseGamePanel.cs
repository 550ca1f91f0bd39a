/*
 * Shows the quit-confirmation panel when Escape is released, and closes the application when
 * CloseApplication is called.
 */
using UnityEngine;

namespace RenriLia.Interface
{
    public class CloseGamePanel : MonoBehaviour
    {
        [SerializeField] private GameObject panel;
        
        void Update()
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                panel.SetActive(true);
            }
        }


        public void CloseApplication()
        {
            Application.Quit();
        }
    }
}
