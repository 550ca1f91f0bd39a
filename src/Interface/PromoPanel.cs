using RenriLia.Data;
using RenriLia.Data.Localization;
using RenriLia.Data.Promo;
using RenriLia.Debug;
using RenriLia.Game;
using RenriLia.Miscellaneous.DailyReward;
using RenriLia.Miscellaneous.SuperCats;
using RenriLia.Services;
using RenriLia.Sounds;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace RenriLia.Interface
{
    /// <summary>
    /// Purchase panel of a promo kit, remote or local: shows its title, contents and price, and
    /// grants the contents when the kit is bought with goldfish or in the store.
    /// </summary>
    public class PromoPanel : MonoBehaviour
    {
        [Tooltip("Текст заголовка промо")]
        [SerializeField]
        private Text titleText;

        [Tooltip("Префаб элемента картинка/количество, показывающего один предмет набора")]
        [SerializeField]
        private GameObject ImageCountElementPrefab;
        [Tooltip("Место для элементов картинка/количество")]
        [SerializeField]
        private Transform placeForImageCountElements;

        [Tooltip("Составные картинки, показывающие содержимое набора")]
        [SerializeField]
        private GameObject[] imageExamples;

        [Tooltip("Наибольшее число видов предметов, показываемых из одного набора")]
        [SerializeField]
        private int maxImageCountElementsCount = 4;

        [Tooltip("Карточка кота-помощника в наборе")]
        [SerializeField]
        private SuperCatCardObject superCatCardObject;

        [Tooltip("Цена и кнопка покупки за золотых рыбок (внутриигровое промо)")]
        [SerializeField]
        private GameObject inGameContent;
        [SerializeField]
        private Text costText;

        [Tooltip("Кнопка покупки в магазине (промо магазина)")]
        [SerializeField]
        private GameObject storeContent;
        [SerializeField]
        private IAPButton storeButton;

        [Tooltip("Кнопка промо на карте, скрывается после покупки набора")]
        [SerializeField]
        private PromoButton promoButton;

        private IPromoSettings settings;
        private LocalPromoSettings localSettings;

        public void Initialize(PromoSettings settings)
        {
            localSettings = null;
            Show(settings);
        }

        /// <summary>
        /// A local promo is also deactivated when the kit is bought, or when a forced-open offer is
        /// closed: a refused forced offer is gone for good.
        /// </summary>
        public void Initialize(LocalPromoSettings settings)
        {
            localSettings = settings;
            Show(settings);
        }

        private void Show(IPromoSettings settings)
        {
            this.settings = settings;
            settings.CalculateContent();

            titleText.text = LocalizationManager.instance.GetLocalizedValue(settings.Comment);
            ChooseImageExample(settings.ShortContentString);

            // Elements of a previously shown kit are removed before the new ones are placed.
            foreach (Transform child in placeForImageCountElements)
            {
                Destroy(child.gameObject);
            }
            for (int i = 0; i < settings.Content.Count && i < maxImageCountElementsCount; i++)
            {
                var element = Instantiate(ImageCountElementPrefab, placeForImageCountElements, false).GetComponent<ImageCountElement>();
                element.Initialize(settings.Content[i]);
            }

            bool isStorePromo = settings.TypeOfPromo == PromoType.StorePromo;
            inGameContent.SetActive(!isStorePromo);
            storeContent.SetActive(isStorePromo);
            if (isStorePromo)
            {
                storeButton.productId = settings.StoreId;
            }
            else
            {
                costText.text = settings.CostForIngamePromo.ToString();
            }

            gameObject.SetActive(true);

            if (DebugControlled.settings.enableLogEvents)
            {
                FirebaseSystem.instance.LogEvent(AnalyticsEventType.OpenPromoPanel);
            }
        }

        private void ChooseImageExample(string shortContentString)
        {
            // At most one example image stays active; an index outside the array hides them all.
            int exampleIndex = shortContentString.GetExampleImageIndex();
            for (int i = 0; i < imageExamples.Length; i++)
            {
                imageExamples[i].SetActive(i == exampleIndex);
            }

            var content = shortContentString.GetContentFromShortDescription();
            if (content.Count > 0 && content[0].rewardType == RewardType.SuperCatCard)
            {
                superCatCardObject.Initialize(content[0].superCatType, false, null);
            }
        }

        /// <summary>
        /// Buy button of an in-game promo: too few goldfish opens the way to the fish shop and
        /// takes nothing.
        /// </summary>
        public void Buy()
        {
            if (CoinsManager.CoinsCount < settings.CostForIngamePromo)
            {
                GoToShopPanel.instance.Initialize();
                return;
            }

            CoinsManager.Remove(settings.CostForIngamePromo);
            GiveContent(false);

            if (DebugControlled.settings.enableLogEvents)
            {
                FirebaseSystem.instance.LogEvent(AnalyticsEventType.BuyInGamePromoKit);
            }
        }

        /// <summary>
        /// Completion of the store purchase, called by the IAP button once the product is paid.
        /// </summary>
        public void StoreBuy(Product product)
        {
            CoinsManager.RegisterRealPaymentStatic(product);
            GiveContent(true);

            if (DebugControlled.settings.enableLogEvents)
            {
                FirebaseSystem.instance.LogEvent(AnalyticsEventType.BuyStorePromoKit);
            }
        }

        public void Close()
        {
            gameObject.SetActive(false);
            if (localSettings != null && localSettings.IsForcedOpen)
            {
                localSettings.Deactivate();
            }

            if (DebugControlled.settings.enableLogEvents)
            {
                FirebaseSystem.instance.LogEvent(AnalyticsEventType.ClosePromoPanel);
            }
        }

        /// <summary>
        /// Grants the whole kit, also the items beyond the shown ones; a bought local promo is
        /// marked used in its history.
        /// </summary>
        private void GiveContent(bool wasBoughtWithRealCurrency)
        {
            gameObject.SetActive(false);
            promoButton.Deactivate();
            foreach (DailyReward reward in settings.Content)
            {
                DailyRewardGiver.GiveReward(reward, true, wasBoughtWithRealCurrency);
            }
            SoundSystem.instance.PlaySoundUnscaled(Sound.ItemBuy);

            if (localSettings != null)
            {
                localSettings.Deactivate();
            }
        }
    }
}
