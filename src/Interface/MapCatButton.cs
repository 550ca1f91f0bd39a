/*
 * Updates the super cat button on the map: when FeatureManager reports super cats opened, it shows
 * the current super cat sprite and enables interaction, otherwise it only disables interaction.
 * The static instance lets other code call SetCurrentCatView again to refresh it.
 */
namespace RenriLia.Interface
{
    using RenriLia.Miscellaneous;
    using RenriLia.Miscellaneous.SuperCats;
    using UnityEngine;
    using UnityEngine.UI;

    public class MapCatButton : MonoBehaviour
    {
        [SerializeField]
        private Image catImage;
        [SerializeField]
        private HideableButton hideableButton;
        /// <summary>
        /// Holds the last instance to run Awake.
        /// </summary>
        public static MapCatButton instance;

        private void Awake()
        {
            instance = this;
            SetCurrentCatView();
        }

        public void SetCurrentCatView()
        {
            if (FeatureManager.instance.SuperCatsAreOpened())
            {
                catImage.sprite = SuperCatSystem.instance.GetCurrentSuperCatSpriteForMapButton();
                hideableButton.Interact();
            }
            else
            {
                // The sprite is left unchanged on this branch.
                hideableButton.Disinteract();
            }
        }
    }
}
