/*
 * Fills and shows the info panel for one super cat and handles its two buttons. Initialize sets
 * the card view, ability description and ability cost in marks, rebinds both buttons for this type
 * and shows choose unless hideChooseButton is set. Choosing makes the cat current and refreshes
 * the map cat button when one exists; closing runs the caller's action. Both paths then hide the
 * panel through PanelControler.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using RenriLia.Data.Localization;
using RenriLia.Game;

namespace RenriLia.Miscellaneous.SuperCats
{

    public class NewSuperCardPanel : MonoBehaviour
    {

        [SerializeField] private Text abilityCostText;

        [SerializeField] private LocalizedText abilityDescriptionText;

        [SerializeField] private SuperCatCardObject superCatCard;

        [SerializeField] private Button chooseButton;

        [SerializeField] private Button closeButton;



        public void Initialize(SuperCatType type, bool hideCardCounter = true, bool hideChooseButton = false, Action closePanelAction = null)
        {

            var setting = SuperCatSystem.instance.GetCatSetting(type);


            superCatCard.Initialize(type, false);

            abilityDescriptionText.SetKey(setting.abilityLocId);

            abilityCostText.text = SuperCatSystem.instance.GetCatAbilityCostInMarks(type).ToString();


            // Old listeners are removed first so reopening the panel for another cat does not fire
            // handlers bound for earlier ones.
            closeButton.onClick.RemoveAllListeners();
            closeButton.onClick.AddListener(
                () =>
                {
                    OnCloseButtonClick(type, closePanelAction);
                });


            chooseButton.onClick.RemoveAllListeners();
            chooseButton.onClick.AddListener(
                () =>
                {
                    OnChooseButtonClick(type);
                });


            chooseButton.gameObject.SetActive(!hideChooseButton);


            gameObject.SetActive(true);
        }






        public void OnChooseButtonClick(SuperCatType type)
        {
            SuperCatSystem.instance.ChooseCatAsCurrent(type);

            // The map button instance may be absent, so it is refreshed only when set.
            if (Interface.MapCatButton.instance != null)
            {
                Interface.MapCatButton.instance.SetCurrentCatView();
            }


            GetComponent<Graphics.PanelControler>().DisappearAndDisable();


        }





        public void OnCloseButtonClick(SuperCatType type, Action closePanelAction)
        {
            // With exactly one super cat counted, closing also makes this type current, without
            // the map button refresh that choosing does.
            if (SuperCatSystem.instance.GetSuperCatCount() == 1)
            {
                SuperCatSystem.instance.ChooseCatAsCurrent(type);
            }

            if (closePanelAction != null)
            {
                closePanelAction();
            }

            GetComponent<Graphics.PanelControler>().DisappearAndDisable();
        }
    }

}
