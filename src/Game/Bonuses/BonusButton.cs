/*
 * Button for one bonus type. It shows the stored count and displays a plus image when the count is
 * zero. A click toggles that bonus's mode through BonusManager, or, when none are left, opens a
 * purchase proposal and pauses the game. BonusManager calls SetActiveNow on the other buttons, so
 * at most one appears enlarged.
 */
using RenriLia.Game.LevelGeneration;
using RenriLia.Interface;
using UnityEngine;
using UnityEngine.UI;

namespace RenriLia.Game.Bonuses
{
    public class BonusButton : MonoBehaviour
    {
        /// <summary>
        /// Changed only through SetActiveNow, which BonusManager also calls to deactivate buttons
        /// of other types.
        /// </summary>
        public bool isActiveNow { get; private set; }

        public BonusType type;

        [SerializeField] private Text counterText;
        [SerializeField] private GameObject imagePlus;
        [SerializeField] private BuyProposalPanel buyProposalPanel;

        private Button selfButton;
        private Animator animator;

        private int BonusCount { get; set; }


        private static readonly int triggerEnlarge = Animator.StringToHash("Enlarge");
        private static readonly int triggerNormal = Animator.StringToHash("Normal");
        private void Start()
        {
            animator = GetComponent<Animator>();
            selfButton = GetComponent<Button>();
            selfButton.onClick.AddListener(OnButtonClick);
            BonusCount = BonusManager.GetBonusCount(type);
            UpdateCounter();
        }

        public void UpdateCounter()
        {
            BonusCount = BonusManager.GetBonusCount(type);
            counterText.text = BonusCount.ToString();
            // The plus image appears only when the count is zero.
            imagePlus.SetActive(BonusCount == 0);
        }

        public void SetActiveNow(bool value)
        {
            isActiveNow = value;
            animator.SetTrigger(value ? triggerEnlarge : triggerNormal);
        }

        /// <summary>
        /// Clicks are ignored while input is not playable, and tap-play mode is broken first. The
        /// count is re-read from BonusManager rather than taken from BonusCount. A second click on
        /// an active button clears the mode.
        /// </summary>
        private void OnButtonClick()
        {
            if (!Level.level.swipeControl.isPlayable)
                return;

            Level.level.swipeControl.BreakTapPlayMode();

            if (BonusManager.GetBonusCount(type) > 0)
            {
                if (!isActiveNow)
                {
                    SetActiveNow(true);
                    BonusManager.SetBonusMode(type);
                }
                else
                {
                    SetActiveNow(false);
                    BonusManager.SetBonusMode(BonusType.None);
                }
            }
            else
            {
                BonusManager.SetBonusMode(BonusType.None);
                buyProposalPanel.Initialize(RewardType.Bonus, type);
                PauseMenu.PauseGameWithoutOpenMenu();
            }
        }
    }
}
