/*
 * Fills the pre-level popup with the earned stars, the level number, the mode picture and text,
 * the bonus button states and a panel height that depends on unlocked features. Initialize or
 * InitializeForCurrent stores the level index and the text component, and OnEnable then rebuilds
 * the number text and the bonus interactability. One of the initializers must run before the first
 * enable, because RemakeLevelText uses localizedText.
 */
using RenriLia.Data;
using RenriLia.Data.Localization;
using RenriLia.Data.Serializable;
using RenriLia.Game;
using RenriLia.Game.Bonuses;
using RenriLia.Game.Levels;
using RenriLia.Miscellaneous;
using UnityEngine;

namespace RenriLia.Interface
{
    public class PreLevelPanel : MonoBehaviour
    {
        [SerializeField] private UnityEngine.UI.Image star1;
        [SerializeField] private UnityEngine.UI.Image star2;
        [SerializeField] private UnityEngine.UI.Image star3;

        [SerializeField] private UnityEngine.UI.Text levelText;
        [SerializeField] private UnityEngine.UI.Image illustration;

        [SerializeField] private LocalizedText modeText;
        [SerializeField] private ModeLevelContentSettings modeLevelContentSettings;
        [SerializeField] private HideableButton[] bonusButtons;

        private int levelIndex;
        private LocalizedText localizedText;

        [SerializeField] private RectTransform mainPanel;
        [SerializeField] private SmallCatChoosePanel catPanel;
        [SerializeField] private BuyProposalPanel buyProposalPanel;
        [SerializeField] private float smallSize = 1030;
        [SerializeField] private float bigSize = 1380;

        public void InitializeForCurrent()
        {
            InitializeWithoutMechanics(SerializeManager.levelIndex);
        }

        private void InitializeWithoutMechanics(int levelIndex)
        {
            // Indices above 1000 are cut to their last two digits, so 1205 shows as 5. The star
            // lookup still uses the unmodified parameter.
            this.levelIndex = levelIndex > 1000 ? levelIndex % 100 : levelIndex;
            var starsCount = SerializeManager.GetStarsCountFromHistory(levelIndex);
            localizedText = levelText.GetComponent<LocalizedText>();

            // Stars are shown cumulatively; for example, a count of 2 shows star1 and star2 and
            // hides star3.
            star1.gameObject.SetActive(starsCount > 0);
            star2.gameObject.SetActive(starsCount > 1);
            star3.gameObject.SetActive(starsCount > 2);

            // Every bonus button follows the single unlock flag: all are disabled or all are
            // enabled.
            if (!FeatureManager.instance.BonusesAreOpened())
            {
                for (var i = 0; i < bonusButtons.Length; i++) bonusButtons[i].Disinteract();
            }
            else
            {
                for (var i = 0; i < bonusButtons.Length; i++)
                {
                    bonusButtons[i].Interact();
                }
            }

            CheckForShortView();
        }

        private void CheckForShortView()
        {
            var superCatsAreOpened = FeatureManager.instance.SuperCatsAreOpened();
            catPanel.SetActive(superCatsAreOpened);
            // Only the height changes: 1380 by default when the super-cat panel is shown,
            // otherwise 1030.
            var sizeDeltaY = superCatsAreOpened ? bigSize : smallSize;
            mainPanel.sizeDelta = new Vector2(mainPanel.sizeDelta.x, sizeDeltaY);
        }

        /// <summary>
        /// A bonus button is clickable only while bonuses are unlocked and none of that bonus is
        /// owned, leading the player to the purchase offer; index order is Bomb, RenriLia, Paw.
        /// </summary>
        private void CheckButtonsInteractiable()
        {
            var bonusesAreOpened = FeatureManager.instance.BonusesAreOpened();
            bonusButtons[0].GetButtonComponent().interactable = bonusesAreOpened
                                                                && BonusManager.GetBonusCount(BonusType.Bomb) == 0;
            bonusButtons[1].GetButtonComponent().interactable = bonusesAreOpened
                                                                && BonusManager.GetBonusCount(
                                                                    BonusType.RenriLia) == 0;
            bonusButtons[2].GetButtonComponent().interactable = bonusesAreOpened
                                                                && BonusManager.GetBonusCount(BonusType.Paw) == 0;
        }

        public void Initialize(MapLevel mapLevel)
        {
            InitializeWithoutMechanics(mapLevel.levelIndex);

            // The level's mode picks one settings entry, which supplies both the picture and the
            // localization key.
            var setting = modeLevelContentSettings.GetSetting(mapLevel.mode);

            illustration.sprite = setting.preStartIllustration;
            modeText.SetKey(setting.preStartLocId);
        }

        private void OnEnable()
        {
            RemakeLevelText();
            CheckButtonsInteractiable();
        }

        private void RemakeLevelText()
        {
            // The next line appends to the current text, so the value is reset first. Otherwise
            // each enable would add another number after the one before.
            localizedText.ResetValue();
            levelText.text = $"{levelText.text} {levelIndex}";
        }

        public void TryToBuyBonusIfThereIsNo(int bonusTypeAsInt)
        {
            // The int is cast to BonusType. The purchase offer opens only when none of that bonus
            // is owned, and owning any does nothing.
            if (BonusManager.GetBonusCount((BonusType)bonusTypeAsInt) == 0)
            {
                buyProposalPanel.Initialize(RewardType.Bonus, (BonusType)bonusTypeAsInt);
            }
        }
    }
}
