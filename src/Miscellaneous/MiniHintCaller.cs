/*
 * Shows the shared mini hint for its serialized localization key at this element's RectTransform.
 */
using UnityEngine;

namespace RenriLia.Miscellaneous
{

    public class MiniHintCaller : MonoBehaviour
    {

        [SerializeField] private string locID;


        public void ShowHintOnMe()
        {
            MiniHintSystem.instance.ShowMiniHint(GetComponent<RectTransform>(), locID);
        }

    }

}
