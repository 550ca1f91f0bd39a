/*
 * Moves the map to the next or previous city. It computes the neighboring index from the current
 * city. If the save data contains that city, it loads the MapLoading scene; otherwise it shows a
 * hint on this button.
 */
using RenriLia.Data;
using RenriLia.Miscellaneous;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace RenriLia.Interface
{
    public class ButtonChangeCity : MonoBehaviour
    {
        public enum CityChangeDirection
        {
            Next,
            Previous
        }

        [SerializeField] private CityChangeDirection mode;
        [SerializeField] private MiniHintCaller miniHintCaller;

        public void OnButtonClick()
        {
            int currentIndex = (int) CitySelecter.instance.CurrentCity;

            // The index stays -1 when moving Next from index 8 or Previous from index 0. Those
            // moves then depend on ContainsCity(-1) returning false so the hint is shown.
            int newIndex = -1;
            
            switch (mode)
            {
                case CityChangeDirection.Next:
                    if (currentIndex < 8)
                    {
                        newIndex = currentIndex + 1;
                    }
                    break;
                case CityChangeDirection.Previous:
                    if (currentIndex > 0)
                    {
                        newIndex = currentIndex - 1;
                    }
                    break;
            }

            if (SerializeManager.ContainsCity(newIndex))
            {
                LoadCity(newIndex);
            }
            else
            {
                miniHintCaller.ShowHintOnMe();
            }
        }

        private void LoadCity(int city)
        {
            // The city is selected before the scene loads, so the loading scene reads the new
            // value.
            CitySelecter.instance.SetCity(city);
            SceneManager.LoadScene("MapLoading");
        }
    }
}
