/*
 * Sets up the level victory panel from a score and three star thresholds. It picks an award,
 * already-given or no-three-stars view from the stars recorded in history and the score. On a
 * first three-star result it also sends gold fish through CoinsManager.
 */
using UnityEngine;
using UnityEngine.UI;
using RenriLia.Data;
using RenriLia.Miscellaneous.DailyReward;
using RenriLia.Services;
using RenriLia.Game;

namespace RenriLia.Interface
{
    public class VictoryPanel : MonoBehaviour
    {
        private Image[] stars;
        [SerializeField] private starFxController starFxController;
        [SerializeField] private GameObject awardView;
        [SerializeField] private GameObject alreadyGivenView;
        [SerializeField] private GameObject no3starsView;
        [SerializeField] private ImageCountElement awardElement;
        [SerializeField] private DailyReward awardForThreeStars;
        private bool initialized = false;
        private int totalScore = 0;
        private int[] starsCost;

        /// <summary>
        /// Runs once; later calls are ignored, so the first score and thresholds stay in place for
        /// the panel's lifetime.
        /// </summary>
        public void Initialize (int totalScore, int[] starsCost)
        {
            if (initialized) { return; }
            this.totalScore = totalScore;
            this.starsCost = starsCost;
            ShowStars();
            initialized = true;
        }

        /// <summary>
        /// The three views exclude each other, and only the award view has its element filled with
        /// the three-star reward.
        /// </summary>
        private void SetupView(VictoryPanelViewMode mode)
        {
            awardView.SetActive(mode == VictoryPanelViewMode.Award);
            alreadyGivenView.SetActive(mode == VictoryPanelViewMode.AlreadyGiven);
            no3starsView.SetActive(mode == VictoryPanelViewMode.No3Stars);
            if (mode == VictoryPanelViewMode.Award)
            {
                awardElement.Initialize(awardForThreeStars);
            }
        }

        private void ShowStars()
        {
            int starsInHistory = SerializeManager.GetStarsCountFromHistory();
            if (starsInHistory == 3)
            {
                SetupView(VictoryPanelViewMode.AlreadyGiven);
            }          
            else
            {
                SetupView(VictoryPanelViewMode.No3Stars);            
            }
            // starsCost needs at least three entries. Each threshold met sets ea to i + 1, so the
            // last met index wins. Example: a score of 250 with costs 100, 200 and 300 gives 2 and
            // keeps the view chosen above.
            for (int i = 0; i < 3; i++)
            {
                
                if (this.totalScore >= starsCost[i])
                {
                    this.starFxController.ea = i + 1;
                    if (i == 2)
                    {
                        // Meeting the third threshold with fewer than three stars in history gives
                        // the award view and the fish. With three already recorded, nothing is
                        // sent again.
                        if(SerializeManager.GetStarsCountFromHistory() < 3)
                        {
                            int fishCount = DataManager.instance.commonSettings.GoldFishPresentOnAllStars;
                            SetupView(VictoryPanelViewMode.Award);
                            CoinsManager.SendFlyFish(fishCount);
                        }
                        else
                        {
                            SetupView(VictoryPanelViewMode.AlreadyGiven);
                        }
                        
                    }
                    
                }
            }

        }
    }
}
