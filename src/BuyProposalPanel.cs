/*
 * Sets up and shows a purchase offer for either one bonus type or restoring lives. Initialize
 * chooses which of the two buy buttons is visible and sets the localized title, the icon and an
 * "xN" count. For a bonus, it hands the matching item settings to the bonus button and then has
 * the button re-read its count, cost and labels. Any other reward type leaves the content
 * untouched, but the panel is still shown.
 */
using System;
using RenriLia.Data.Localization;
using RenriLia.Game;
using RenriLia.Interface;
using UnityEngine;
using UnityEngine.UI;

public class BuyProposalPanel : MonoBehaviour
{
    [SerializeField] private BonusBuyButton bonusBuyButton;
    [SerializeField] private LifeBuyButton lifeBuyButton;
    [SerializeField] private RenriLia.Data.Serializable.ConsumableItemSettings pawItemSettings;
    [SerializeField] private RenriLia.Data.Serializable.ConsumableItemSettings bombItemSettings;
    [SerializeField] private RenriLia.Data.Serializable.ConsumableItemSettings renriLiaItemSettings;
    [SerializeField] private Text titleText;
    [SerializeField] private string pawLocId;
    [SerializeField] private string bombLocId;
    [SerializeField] private string renriliaLocId;
    [SerializeField] private string lifesLocId;
    [SerializeField] private Image bonusImage;
    [SerializeField] private Text countText;
    [SerializeField] private Sprite[] bonusImages;
    [SerializeField] private Sprite lifesImage;
    

    public void Initialize(RewardType rewardType, BonusType bonusType)
    {
        RenriLia.Data.Serializable.ConsumableItemSettings itemSettings = null;

        if (rewardType == RewardType.Bonus)
        {
            bonusBuyButton.gameObject.SetActive(true);
            lifeBuyButton.gameObject.SetActive(false);
            
            switch (bonusType)
            {
                case BonusType.Bomb:
                    itemSettings = bombItemSettings;
                    bonusBuyButton.type = bonusType;
                    titleText.text = LocalizationManager.instance.GetLocalizedValue(bombLocId);
                    break;
                
                case BonusType.RenriLia:
                    itemSettings = renriLiaItemSettings;
                    bonusBuyButton.type = bonusType;
                    titleText.text = LocalizationManager.instance.GetLocalizedValue(renriliaLocId);
                    break;
                
                case BonusType.Paw:
                    itemSettings = pawItemSettings;
                    bonusBuyButton.type = bonusType;
                    titleText.text = LocalizationManager.instance.GetLocalizedValue(pawLocId);
                    break;
                
                default:
                    // Only Bomb, RenriLia and Paw can be offered; any other bonus type throws.
                    throw new ArgumentOutOfRangeException(nameof(bonusType), bonusType, null);
            }
            
            // The icon is indexed by the enum's numeric value, so bonusImages must be ordered like
            // BonusType and cover the values of Bomb, RenriLia and Paw.
            bonusImage.sprite = bonusImages[(int)bonusType];

            // The settings must be assigned before CollectSettings, which copies count and cost
            // from them and rewrites the button's count and cost labels.
            bonusBuyButton.consumableItemSettings = itemSettings;
            bonusBuyButton.CollectSettings();

            // The count shown comes from the same settings the button now sells; for example, a
            // Count of 3 displays "x3".
            countText.text = $"x{itemSettings.Count.ToString()}";
        }
        else if (rewardType == RewardType.RestoreLifes)
        {
            bonusBuyButton.gameObject.SetActive(false);
            lifeBuyButton.gameObject.SetActive(true);

            titleText.text = LocalizationManager.instance.GetLocalizedValue(lifesLocId);
            bonusImage.sprite = lifesImage;

            // The life button keeps its own serialized settings. CollectSettings refreshes its
            // count, cost and labels before the count is read on the next line.
            lifeBuyButton.CollectSettings();
            
            countText.text = $"x{lifeBuyButton.consumableItemSettings.Count.ToString()}";
        }

        
        gameObject.SetActive(true);
    }
}
