/*
 * Activating the panel shows a restore-lives reward item whose count equals the current life
 * count. The item is rebuilt each time the panel is enabled.
 */
using UnityEngine;

using RenriLia.Game;
using RenriLia.Game.Levels;
using RenriLia.Miscellaneous.DailyReward;

namespace RenriLia.Interface
{
    public class DefeatPanel : MonoBehaviour
    {
        [SerializeField] private ImageCountElement imageCountElement;

        public void Initialize()
        {
            gameObject.SetActive(true);
        }

        private void OnEnable()
        {
            imageCountElement.Initialize(new DailyReward(LifeController.LifesCount, RewardType.RestoreLifes, BonusRewardType.None, SuperCatType.None));
        }
    }
}
