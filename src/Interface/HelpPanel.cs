/*
 * On start, builds one button per configured help entry, initializing each against the last opened
 * level index. Clicking a button shows its tutorial prefab in the tutorial container. The first
 * button's tutorial is shown immediately. At most one tutorial instance sits in the container at a
 * time, because the previous one is destroyed before a new one is created.
 */
using System.Collections.Generic;

using UnityEngine;

using RenriLia.Data;
using RenriLia.Data.Serializable;

namespace RenriLia.Interface
{
    public class HelpPanel : MonoBehaviour
    {
        [SerializeField] private HelpPanelSettings settings;

        [SerializeField] private Transform placeForTutorial;
        [SerializeField] private Transform placeForButtons;

        [SerializeField] private GameObject buttonPrefab;

        private List<HelpPanelButton> buttons;
        private TutorialType currenTutorialType = TutorialType.None;

        public void ShowTutorial(HelpPanelButton button)
        {
            // Clicking the button for the tutorial already shown does nothing, so the same prefab
            // is not rebuilt.
            if (button.tutorialType != currenTutorialType)
            {
                if (placeForTutorial.childCount > 0)
                {
                    // DestroyImmediate removes the old tutorial before the new one is
                    // instantiated. Only child 0 is removed, which relies on the one-instance
                    // rule.
                    DestroyImmediate(placeForTutorial.GetChild(0).gameObject);
                }

                currenTutorialType = button.tutorialType;
                Instantiate(settings.GetElementForTutorial(currenTutorialType).tutorialPrefab, placeForTutorial, false);
            }
        }

        private void Start()
        {
            buttons = new List<HelpPanelButton>();
            var openedLevelIndex = SerializeManager.GetLastOpenedIndex();
            for (int i = 0, n = settings.elements.Length; i < n; i++)
            {
                var helpButton = Instantiate(buttonPrefab, placeForButtons, false).GetComponent<HelpPanelButton>();

                helpButton.Initialize(settings.elements[i], openedLevelIndex);
                buttons.Add(helpButton);
            }
            for (int i = 0; i < buttons.Count; i++)
            {
                // Copying into a per-iteration local gives each lambda its own button. Capturing
                // the shared loop index instead would bind every listener to the final value.
                var button = buttons[i];
                button.thisButton.onClick.AddListener(() => { ShowTutorial(button); });
                if (i == 0)
                {
                    ShowTutorial(button);
                }
            }
        }
    }
}
