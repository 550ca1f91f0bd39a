/*
 * Sets the map image at start to the sprite CitySelecter returns for the current city.
 */
namespace RenriLia.Interface
{
    using RenriLia.Data;
    using UnityEngine;
    using UnityEngine.UI;

    public class Map : MonoBehaviour
    {
        [SerializeField]
        private Image mapImage;

        private void Start()
        {
            mapImage.sprite = CitySelecter.instance.GetCurrentCityMap();
        }
    }
}
