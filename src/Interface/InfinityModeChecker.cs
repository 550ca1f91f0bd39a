/*
 * On each enable, shows this object's own Text when infinite-lives mode is off and infText when it
 * is on, never both.
 */
using UnityEngine;
using UnityEngine.UI;
using RenriLia.Game.Levels;

namespace RenriLia.Interface
{
    public class InfinityModeChecker : MonoBehaviour
    {
        private Text thisText;

        [SerializeField] private Text infText;

        private void OnEnable()
        {
            bool infinityActivated = LifeController.InfiniteMode;
            GetComponent<Text>().enabled = !infinityActivated;
            infText.enabled = infinityActivated;
        }
    }
}
