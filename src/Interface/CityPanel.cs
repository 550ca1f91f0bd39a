/*
 * At Start, slides a horizontal strip of cities so that the currently selected city lines up with
 * the panel.
 */
using RenriLia.Data;
using UnityEngine;

namespace RenriLia.Interface
{
    public class CityPanel : MonoBehaviour
    {
        [SerializeField] private RectTransform CityLayout;
        [SerializeField] private RectTransform parentCanvas;

        private int cityIndex;

        private float startLayoutShift;
        
        private float distanceBetweenCities = 150;

        private void Start()
        {
            startLayoutShift = -parentCanvas.rect.width / 2;
            // The strip is split into nine equal slots for city indices 0 to 8, replacing the
            // default of 150. For example, a strip 1800 wide and a canvas 1080 wide give slots of
            // 200, so city 3 sits at -540 - 600 = -1140.
            distanceBetweenCities = CityLayout.rect.width / 9;
            ResetIndex();
            SetLayoutPosition();
        }

        public void ResetIndex()
        {
            cityIndex = (int) CitySelecter.instance.CurrentCity;
        }

        private void SetLayoutPosition()
        {
            CityLayout.anchoredPosition = new Vector2(CalculateShiftValue(cityIndex), CityLayout.anchoredPosition.y);
        }

        private float CalculateShiftValue(int cityIndex)
        {
            return startLayoutShift - cityIndex * distanceBetweenCities;
        }
    }
}
