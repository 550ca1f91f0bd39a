using RenriLia.Data.Localization;
using RenriLia.Interface;
using RenriLia.Miscellaneous.DailyReward;
using RenriLia.Services;
using RenriLia.Sounds;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// One pack of the shop: shows its title, description, illustration and contents, and sells it
/// through its IAP button. Only a completed store purchase grants the contents.
/// </summary>
public class ShopPackPrefab : MonoBehaviour
{
    [SerializeField] private LocalizedText titleText;
    [SerializeField] private LocalizedText descriptionText;
    [SerializeField] private Image illustrationImage;

    [SerializeField] private GameObject imageCountElementPrefab;
    [SerializeField] private Transform placeForImageCountElements;

    [SerializeField] private IAPButton iapButton;

    private ShopPackSetting packSetting;

    public void Initialize(ShopPackSetting packSetting)
    {
        this.packSetting = packSetting;

        titleText.SetKey(packSetting.titleLocID);
        descriptionText.SetKey(packSetting.descriptionLocID);
        illustrationImage.sprite = packSetting.illustration;

        foreach (var reward in packSetting.content)
        {
            var element = Instantiate(imageCountElementPrefab, placeForImageCountElements, false).GetComponent<ImageCountElement>();
            element.Initialize(reward);
        }

        iapButton.productId = packSetting.productId;
        iapButton.onPurchaseComplete.AddListener(OnPurchaseComplete);
    }

    /// <summary>
    /// The payment is registered first, then every content entry is granted as bought with real
    /// currency.
    /// </summary>
    private void OnPurchaseComplete(Product product)
    {
        CoinsManager.RegisterRealPaymentStatic(product);

        foreach (var reward in packSetting.content)
        {
            DailyRewardGiver.GiveReward(reward, true, true);
        }

        SoundSystem.instance.PlaySoundUnscaled(Sound.ItemBuy);
    }
}
