using System.Collections.Generic;
using RenriLia.Game;
using RenriLia.Miscellaneous.DailyReward;
using UnityEngine;
using UnityEngine.UI;

namespace RenriLia.Graphics.RewardVisualization
{
    /// <summary>
    /// Persistent singleton that shows given rewards flying to their counters: one FlyUI per
    /// reward, with the reward's sprite and count. The panel that holds them stays on while any
    /// reward is flying, and each FlyUI counts itself down when it lands.
    /// </summary>
    [DisallowMultipleComponent]
    public class RewardVisualizationSystem : MonoBehaviour
    {
        public static RewardVisualizationSystem instance;

        [Tooltip("Картинки наград по номеру VisualRewardType")]
        [SerializeField] private Sprite[] rewardSprites = new Sprite[0];
        [SerializeField] private Sprite fridgeSprite;
        /// <summary>
        /// A flying reward: FlyUI with an Image and a Text among its children.
        /// </summary>
        [SerializeField] private FlyUI flyingRewardPrefab;
        [SerializeField] private GameObject visualizationPanel;

        private readonly List<FlyUI> flyingRewards = new List<FlyUI>();
        private int counter; //количество летящих наград

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                DestroyImmediate(gameObject);
            }
        }

        /// <summary>
        /// Shows one reward flying; a fridge flies with its own sprite.
        /// </summary>
        public void Send(DailyReward reward)
        {
            counter++;
            visualizationPanel.SetActive(true);

            FlyUI flyingReward = GetFreeFlyingReward();
            flyingReward.GetComponentInChildren<Image>(true).sprite = reward.rewardType == RewardType.Fridge
                ? GetFridgeSprite()
                : GetSpriteForReward(reward.GetVisualType());
            flyingReward.GetComponentInChildren<Text>(true).text = "+" + reward.count.ToString();

            // Activation starts the flight; FlyUI hides itself when it lands and calls
            // DecrementCounter.
            flyingReward.gameObject.SetActive(true);
        }

        public void Send(DailyReward[] rewards)
        {
            foreach (DailyReward reward in rewards)
            {
                Send(reward);
            }
        }

        /// <summary>
        /// Null for a type with no sprite set.
        /// </summary>
        public Sprite GetSpriteForReward(VisualRewardType type)
        {
            int index = (int) type;
            return index < rewardSprites.Length ? rewardSprites[index] : null;
        }

        public Sprite GetFridgeSprite()
        {
            return fridgeSprite;
        }

        /// <summary>
        /// Called by each landed FlyUI; the panel is hidden when the last one lands. Never goes
        /// below zero.
        /// </summary>
        public void DecrementCounter()
        {
            counter = Mathf.Max(0, counter - 1);
            if (counter == 0)
                visualizationPanel.SetActive(false);
        }

        /// <summary>
        /// Reuses a landed flying reward or makes a new one, returned inactive.
        /// </summary>
        private FlyUI GetFreeFlyingReward()
        {
            foreach (FlyUI flyingReward in flyingRewards)
            {
                if (!flyingReward.gameObject.activeSelf)
                    return flyingReward;
            }

            FlyUI created = Instantiate(flyingRewardPrefab, visualizationPanel.transform, false);
            created.gameObject.SetActive(false);
            flyingRewards.Add(created);
            return created;
        }
    }
}
