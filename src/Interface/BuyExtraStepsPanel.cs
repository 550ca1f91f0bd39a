/*
 * Prepares and shows the offer to keep playing a level for coins. Initialize fills placeholder
 * texts once and shows the steps or the seconds variant depending on the level's time mode. It
 * picks a bonus to bundle based on how many times the level has already been continued. It then
 * rewires the buy button so a purchase closes the panel and resumes the game with extra steps or
 * seconds.
 */
using RenriLia.Data;
using RenriLia.Game;
using RenriLia.Game.Bonuses;
using RenriLia.Game.LevelGeneration;
using RenriLia.Graphics;
using RenriLia.Miscellaneous;
using RenriLia.ScoreSystem;
using RenriLia.Services;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;

namespace RenriLia.Interface
{
    public class BuyExtraStepsPanel : MonoBehaviour
    {
        [SerializeField] private Text noStepsText;
        [SerializeField] private Text noSecondsText;
        [SerializeField] private Text addStepsText;
        [SerializeField] private Text addSecondsText;
        [SerializeField] private Text addPawText;
        [SerializeField] private Text addBombText;
        [SerializeField] private Text addRenriLiaText;
        [SerializeField] private int continueCost = 9;
        [SerializeField] private BonusBuyButton buyButton;
        [SerializeField] private Text buyButtonText;
        [SerializeField] private PauseMenu pauseMenu;
        [SerializeField] private PanelControler thisPanelControler;
        [SerializeField] private int stepsToAddCount = 5;
        [SerializeField] private int secondsToAddCount = 25;
        [SerializeField] private int pawToAddCount = 1;
        [SerializeField] private int bombToAddCount = 1;
        [SerializeField] private int renriLiaToAddCount = 1;
        
        /// <summary>
        /// Placeholders are replaced in place, so the texts are filled only on the first
        /// Initialize. Later changes to the counts are not shown.
        /// </summary>
        private bool textesWereSet = false;

        public void Initialize()
        {
            if (!textesWereSet)
            {
                SetTextes();
                textesWereSet = true;
            }

            // In time mode, the no-seconds message and the add-seconds row are shown; otherwise,
            // the steps versions are shown.
            var timeIsUped = StepManager.TimeMode;
            
            noStepsText.enabled = !timeIsUped;
            noSecondsText.enabled = timeIsUped;
            addStepsText.transform.parent.gameObject.SetActive(!timeIsUped);
            addSecondsText.transform.parent.gameObject.SetActive(timeIsUped);

            // Requires a loaded level, since the counter is read from Level.level.
            var continuationCounter = Level.level.continuationCounter;

            // 1st continuation: no bonus; 2nd: Paw; 3rd: Bomb; 4th and later: RenriLia.
            switch (continuationCounter)
            {
                case 0:
                    buyButton.type = BonusType.None;
                    // A count of 0 makes BonusBuyButton.Buy skip granting a bonus and record only
                    // the steps or seconds purchase.
                    buyButton.SetCountToBuy(0);
                    break;
                case 1:
                    buyButton.type = BonusType.Paw;
                    buyButton.SetCountToBuy(pawToAddCount);
                    break;
                case 2:
                    buyButton.type = BonusType.Bomb;
                    buyButton.SetCountToBuy(bombToAddCount);
                    break;
                default:
                    buyButton.type = BonusType.RenriLia;
                    buyButton.SetCountToBuy(renriLiaToAddCount);
                    break;
            }

            // Only the row matching the bundled bonus is shown; for example, a counter of 2 shows
            // only the bomb row.
            addPawText.transform.parent.gameObject.SetActive(continuationCounter == 1);
            addBombText.transform.parent.gameObject.SetActive(continuationCounter == 2);
            addRenriLiaText.transform.parent.gameObject.SetActive(continuationCounter >= 3);

            // Listeners are cleared on every call, so repeated Initialize calls do not stack and
            // resume the game more than once.
            buyButton.onBuyEvent.RemoveAllListeners();

            if (timeIsUped)
            {
                buyButton.onBuyEvent.AddListener(() =>
                {
                    thisPanelControler.DisappearAndDisable();
                    // Resumes with seconds in time mode and with steps otherwise; with the
                    // defaults, that is 25 seconds or 5 steps.
                    pauseMenu.ContinueGame(secondsToAddCount);
                    AppMetricaAnalyticsSystem.instance.SendCountOfBuyExtraStepsBeforeVictoryEvent(SerializeManager.levelIndex);
                });
            }
            else
            {
                buyButton.onBuyEvent.AddListener(() =>
                {
                    thisPanelControler.DisappearAndDisable();
                    pauseMenu.ContinueGame(stepsToAddCount);
                    AppMetricaAnalyticsSystem.instance.SendCountOfBuyExtraStepsBeforeVictoryEvent(SerializeManager.levelIndex);
                });
            }
            
            
            
            gameObject.SetActive(true);
        }

        private void SetTextes()
        {
            addStepsText.text = addStepsText.text.Replace("{X}", stepsToAddCount.ToString());
            addSecondsText.text = addSecondsText.text.Replace("{X}", secondsToAddCount.ToString());
            addPawText.text = addPawText.text.Replace("{X}", pawToAddCount.ToString());
            addBombText.text = addBombText.text.Replace("{X}", bombToAddCount.ToString());
            addRenriLiaText.text = addRenriLiaText.text.Replace("{X}", renriLiaToAddCount.ToString());
            // The label shows continueCost, but the amount charged is the buy button's own cost
            // from its settings or label. The two match only when they are configured to the same
            // value.
            buyButtonText.text = buyButtonText.text.Replace("{X}", continueCost.ToString());
        }
    }
}
