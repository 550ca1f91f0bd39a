using UnityEngine;
using UnityEngine.UI;

namespace RenriLia.Interface
{
    /// <summary>
    /// One slot of the pre-level panel's row of mechanic images: shows a mechanic's sprite or hides
    /// itself.
    /// </summary>
    public class MechanicImage : MonoBehaviour
    {
        /// <summary>
        /// The image is looked up here rather than in Awake, since the slot may still be inactive
        /// when the panel fills it.
        /// </summary>
        public void Initialize(Sprite sprite)
        {
            GetComponent<Image>().sprite = sprite;
            gameObject.SetActive(true);
        }

        public void Deactivate()
        {
            gameObject.SetActive(false);
        }
    }
}
