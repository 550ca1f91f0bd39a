/*
 * Displays one reward as an icon plus a count label, taking the sprite from the reward
 * visualization system.
 */
using UnityEngine;
using UnityEngine.UI;

using RenriLia.Graphics.RewardVisualization;
using RenriLia.Miscellaneous.DailyReward;

namespace RenriLia.Interface
{
    public class ImageCountElement : MonoBehaviour
    {
        /// <summary>
        /// Ссылка на объект изображения ресурса
        /// </summary>
        [Tooltip("Ссылка на объект изображения ресурса")]
        [SerializeField] Image image = default;
        /// <summary>
        /// Ссылка на текст количества ресурса
        /// </summary>
        [Tooltip("Ссылка на текст количества ресурса")]
        [SerializeField] Text countText = default;

        public void Initialize(DailyReward inputReward)
        {
            // Fridge rewards use a dedicated sprite. All other rewards are looked up by their
            // visual type.
            if (inputReward.rewardType == Game.RewardType.Fridge)
            {
                image.sprite = RewardVisualizationSystem.instance.GetFridgeSprite();
            }
            else
            {
                image.sprite = RewardVisualizationSystem.instance.GetSpriteForReward(inputReward.GetVisualType());
            }
            // A count of 3 shows "X3".
            countText.text = "X" + inputReward.count.ToString();
        }
    }
}
