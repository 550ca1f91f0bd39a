/*
 * Shows a paged tutorial dialog for a TutorCatElement, with a title, one localized text per page,
 * a character image and an optional extra prefab. Initialize resets the panel and fills it. Next
 * advances one page at a time until the last page, where the OK button is wired to the completion
 * callback and the tutorial's reward. The current tutorial and page index are kept in fields
 * between these calls.
 */
using System.Collections;
using RenriLia.Data;
using RenriLia.Data.Localization;
using RenriLia.Data.Serializable;
using RenriLia.Graphics;
using RenriLia.Miscellaneous;
using RenriLia.Miscellaneous.DailyReward;
using UnityEngine;
using UnityEngine.UI;

namespace RenriLia.Interface
{
    public class TutorCatPanel : MonoBehaviour
    {
        [SerializeField] private LocalizedText tutorText;
        [SerializeField] private LocalizedText[] titleTextes;
        [SerializeField] private Button okButton;
        [SerializeField] private Button nextButton;
        [SerializeField] private Transform placeToAdditionPrefab;
        [SerializeField] private Image catImage;
        private System.Action actionOnComplete;

        private TutorCatElement currentTutorial;
        private int currentTutorialTextIndex;

        /// <summary>
        /// Initialize must run before the Next or OK buttons are used, since they read
        /// currentTutorial. It hides both buttons and clears Next's listeners so that a reopened
        /// panel does not keep the previous tutorial's wiring.
        /// </summary>
        public void Initialize(TutorCatElement tutorial, System.Action actionOnComplete = null)
        {
            currentTutorial = tutorial;
            currentTutorialTextIndex = 0;
            SetImage(tutorial);
            okButton.gameObject.SetActive(false);
            nextButton.onClick.RemoveAllListeners();
            nextButton.gameObject.SetActive(false);

            // Only the first child is destroyed, matching the single prefab instantiated per
            // tutorial. DestroyImmediate removes it at once, so the new prefab becomes the only
            // child.
            if (placeToAdditionPrefab.childCount > 0)
            {
                DestroyImmediate(placeToAdditionPrefab.GetChild(0).gameObject);
            }

            gameObject.SetActive(true);
            this.actionOnComplete = actionOnComplete;
            StartCoroutine(InitializeCoroutine(tutorial));
        }

        private IEnumerator InitializeCoroutine(TutorCatElement tutorial)
        {
            SetTitleText(currentTutorial.titleLocalizationId);
            // The tutorial needs at least one text id, because page 0 is read before the length is
            // checked. One page gets the OK button directly, and more pages get the Next button.
            SuddenTextChange(currentTutorial.textLocalizationIds[0]);

            if (currentTutorial.textLocalizationIds.Length == 1)
            {
                SetupOkButton();
            }
            else if (currentTutorial.textLocalizationIds.Length > 1)
            {
                nextButton.gameObject.SetActive(true);
                nextButton.onClick.AddListener(OnNextButtonPressed);
            }

            if (currentTutorial.additionPrefab != null)
            {
                Instantiate(currentTutorial.additionPrefab, placeToAdditionPrefab, false);
            }
            yield break;
        }

        private void SetTitleText(string titleLocalizationId)
        {
            foreach (var title in titleTextes)
            {
                title.SetKey(titleLocalizationId);
            }
        }

        private void SuddenTextChange(string newTextKey)
        {
            tutorText.SetKey(newTextKey);
        }

        /// <summary>
        /// Reveals the text two characters per step, cutting the full string to its first i
        /// characters and waiting WaitOneTwentyOfSecond between steps. Example: a 5-character text
        /// shows 1 character, then 3, then all 5. A text of 0 or 1 characters stays whole.
        /// </summary>
        private IEnumerator TextAppearingCoroutine(string newTextKey)
        {
            tutorText.SetKey(newTextKey);
            string fullText = tutorText.text.text;
            for (int i = 1; i < fullText.Length;)
            {
                tutorText.text.text = fullText.Remove(i);
                i += 2;
                if (i >= fullText.Length)
                {
                    tutorText.text.text = fullText;
                }
                yield return WaitInstructions.WaitOneTwentyOfSecond;
            }
        }

        private void SetImage(TutorCatElement tutorial)
        {
            // When isRenriLiaImage is set, the sprite comes from GetTutorRenriLia; otherwise it is
            // chosen by the tutorial's city.
            catImage.sprite = tutorial.isRenriLiaImage ?
                TutorCatSystem.instance.GetTutorRenriLia() :
                TutorCatSystem.instance.GetTutorCatByCity(tutorial.cityForImage);
        }

        private void OnNextButtonPressed()
        {
            StartCoroutine(OnNextButtonPressedCoroutine());    
        }

        private IEnumerator OnNextButtonPressedCoroutine()
        {
            // The index is reset to 0 when a tutorial is initialized and when its last page is
            // reached.
            currentTutorialTextIndex++;
            nextButton.gameObject.SetActive(false);
            SuddenTextChange(currentTutorial.textLocalizationIds[currentTutorialTextIndex]);

            nextButton.gameObject.SetActive(true);
            // Example with three text ids: the first press shows page 1 and the second shows page
            // 2, which equals Length - 1, so Next is hidden and OK takes its place.
            if (currentTutorialTextIndex == currentTutorial.textLocalizationIds.Length - 1)
            {
                nextButton.onClick.RemoveAllListeners();
                nextButton.gameObject.SetActive(false);
                currentTutorialTextIndex = 0;
                SetupOkButton();
            }
            yield break;
        }

        /// <summary>
        /// OK listeners run in the order added: the completion callback first, then the reward. The
        /// button stays hidden while it is wired and is shown only afterwards.
        /// </summary>
        private void SetupOkButton()
        {
            okButton.gameObject.SetActive(false);
            okButton.onClick.RemoveAllListeners();
            if (actionOnComplete != null)
            {
                okButton.onClick.AddListener(delegate { actionOnComplete(); });
            }
            if (currentTutorial.reward.rewardType != Game.RewardType.None)
            {
                okButton.onClick.AddListener(delegate 
                {
                    DailyRewardGiver.GiveReward(currentTutorial.reward, false, false);
                });
            }
            okButton.gameObject.SetActive(true);
        }
    }
}
