/*
 * Shows a promotional bundle. It turns on the one preset composite picture matching the bundle's
 * short content string, prepares the helper-cat card when the first reward is a super-cat card,
 * and lists up to maxImageCountElementsCount reward entries. GiveReward, run on confirmation,
 * hides the panel, grants every reward in the bundle, plays the purchase sound and loads the city
 * stored under "CityIndex". GiveReward reads promoCity, so Initialize must be called first.
 */
using RenriLia.Data.Promo;
using RenriLia.Game;
using RenriLia.Miscellaneous.DailyReward;
using RenriLia.Miscellaneous.SuperCats;
using RenriLia.Services;
using System.Collections.Generic;
using RenriLia.Sounds;
using UnityEngine;
using UnityEngine.UI;

namespace RenriLia.Interface
{
    public class PromoCityPanel : MonoBehaviour
    {
        [Tooltip("Префаб элемента изображение/кол-во для отображения содержания предлагаемого набора")]
        [SerializeField]
        private GameObject ImageCountElementPrefab;
        [Tooltip("Место для размещения элементов изображение/кол-во")]
        [SerializeField]
        private Transform placeForImageCountElements;

        [Tooltip("Ссылка на массив составных изображений, показывающих содержание набора")]
        [SerializeField]
        private GameObject[] imageExamples;

        [Tooltip("Максимальное количество разных видов ресурсов в промо наборе")]
        [SerializeField]
        private int maxImageCountElementsCount = 4;

        [Tooltip("Ссылка на объект карты кота-помощника")]
        [SerializeField]
        private SuperCatCardObject superCatCardObject;

        [Tooltip("Ссылка на кнопку информации о коте-помощнике")]
        [SerializeField]
        private Button catInfoButton;

        [Tooltip("Ссылка на спрайт кнопки информации о коте-помощнике")]
        [SerializeField]
        private Image catInfoButtonSprite;

        private PromoCity promoCity;
        
        public void Initialize(PromoCity promoCity)
        {
            this.promoCity = promoCity;
            ChooseImageExample(this.promoCity.ShortContentString);
            // Elements of an earlier call are removed, so only this bundle's entries are shown.
            foreach (Transform element in placeForImageCountElements)
            {
                Destroy(element.gameObject);
            }
            // The list is capped: a bundle of 6 rewards with a cap of 4 shows only the first 4,
            // although GiveReward grants all 6.
            for (int i = 0; i < promoCity.Content.Count && i < maxImageCountElementsCount; i++)
            {
                var element = Instantiate(ImageCountElementPrefab, placeForImageCountElements, false).GetComponent<ImageCountElement>();
                element.Initialize(promoCity.Content[i]);
            }

            gameObject.SetActive(true);
        }

        private void ChooseImageExample(string shortContentString)
        {
            int exampleIndex = shortContentString.GetExampleImageIndex();
            List<DailyReward> dailyRewards = shortContentString.GetContentFromShortDescription();
            for (int i = 0; i < imageExamples.Length; i++)
            {
                // Only the example whose index matches stays active, and an index outside the
                // array leaves all of them hidden.
                imageExamples[i].SetActive(i == exampleIndex);
            }

            // Only the first reward decides the cat card setup.
            if (dailyRewards.Count > 0)
            {
                DailyReward dailyRew = dailyRewards[0];
                if (dailyRew.rewardType == RewardType.SuperCatCard)
                {
                    superCatCardObject.Initialize(dailyRew.superCatType, false, null);
                    // Old listeners are cleared so repeated calls do not stack handlers, and a
                    // click then opens only the current cat's info.
                    catInfoButton.onClick.RemoveAllListeners();
                    catInfoButton.onClick.AddListener(() => SuperCatSystem.instance.ShowSuperCatCardInfoPanel(dailyRew.superCatType, null));
                    catInfoButtonSprite.sprite = SuperCatSystem.instance.GetSuperCatAbilitySprite(dailyRew.superCatType);
                }
            }
        }

        public void GiveReward() //нажатие на ОК в конце промо
        {
            PlayerPrefs.SetInt("BonusCityIsFinished", 0);
            gameObject.SetActive(false);
            // Grants the whole content list, not just the entries shown on screen.
            foreach (DailyReward dailyRew in promoCity.Content)
            {
                DailyRewardGiver.GiveReward(dailyRew, true, false);
            }
            SoundSystem.instance.PlaySoundUnscaled(Sound.ItemBuy);
            // PlayerPrefs.GetInt returns 0 when "CityIndex" has never been stored.
            MainMenu.instance.LoadCity(PlayerPrefs.GetInt("CityIndex"));
        }
    }
}
