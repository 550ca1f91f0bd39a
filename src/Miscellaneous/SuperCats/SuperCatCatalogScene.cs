using RenriLia.Data.Localization;
using RenriLia.Game;
using RenriLia.Interface;
using RenriLia.Sounds;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RenriLia.Miscellaneous.SuperCats {
	/// <summary>
	/// Сцена каталога котов-помощников
	/// </summary>
	public class SuperCatCatalogScene : MonoBehaviour {
		/// <summary>
		/// Префаб карточки для инициализации на сцене
		/// </summary>
		[SerializeField]
		private GameObject cardPrefab = null;
		/// <summary>
		/// Новое место для карточек
		/// </summary>
		[SerializeField]
		private Transform placeForCards = null;
		/// <summary>
		/// Спрайт модели кота
		/// </summary>
		[SerializeField]
		private Image[] currentCatImages = null;
		/// <summary>
		/// Имя модели кота
		/// </summary>
		[SerializeField]
		private LocalizedText catName = null;
		/// <summary>
		/// Кнопка покупки
		/// </summary>
		[SerializeField]
		private CatBuyButton buyButton = null;
		/// <summary>
		/// Спрайт кнопки
		/// </summary>
		[SerializeField]
		private Image abilityButtonImage = null;
		/// <summary>
		/// Тутор для выбора кота
		/// </summary>
		[SerializeField]
		private GameObject tutorObject = null;
		/// <summary>
		/// Карты всех котов-помощников
		/// </summary>
		private Dictionary<SuperCatType, SuperCatCardObject> cardButtons;
		/// <summary>
		/// Текущий инициализированный тип кота
		/// </summary>
		private SuperCatType currentInitializedCatType;
		/// <summary>
		/// Текст описания способности кота
		/// </summary>
		[SerializeField]
		private LocalizedText abilityDescriptionText = null;
		/// <summary>
		/// Текст цены способности
		/// </summary>
		[SerializeField]
		private Text abilityCostText = null;
		/// <summary>
		/// Задник района котов
		/// </summary>
		[SerializeField]
		private Image backCityImage = null;
		/// <summary>
		/// Инициализирует кнопки котов
		/// </summary>
		private void Start () {
			cardButtons = new Dictionary<SuperCatType, SuperCatCardObject> ();
			var superCatsLength = System.Enum.GetValues (typeof (SuperCatType)).Length;

			// Skips enum value 0 (None): i maps to type i+1, giving one card per real cat.
			for (int i = 0; i < superCatsLength - 1; i++) {
				var buttonObject = Instantiate (cardPrefab, placeForCards, false).GetComponent<SuperCatCardObject> ();
				var type = (SuperCatType)(i + 1);
				var disinteractableButton = buttonObject.gameObject.AddComponent<HideableButton> ();
				// A card is closed only if the cat is neither unlocked nor buyable; buyable cats
				// stay clickable.
				var closedCat = ! (SuperCatSystem.instance.CatIsUnlocked (type) || SuperCatSystem.instance.CatIsBuyable (type));

				if (closedCat) {
					disinteractableButton.Disinteract ();
				}

				buttonObject.Initialize (type, closedCat, InitializeCatPanel);

				cardButtons.Add (type, buttonObject);
			}

			//выделяем выбранного кота
			var currentSuperCatType = SuperCatSystem.instance.CurrentCatType;
			// Builds the panel for the saved current cat without re-choosing it. With None, the
			// panel parts are hidden.
			InitializeCatPanel (currentSuperCatType);

			// The tutor shows once per install; the flag is stored in PlayerPrefs.
			if (PlayerPrefs.GetInt ("PlayerWasOnSuperCatScene", 0) == 0) {
				tutorObject.SetActive (true);
				PlayerPrefs.SetInt ("PlayerWasOnSuperCatScene", 1);
			}
		}
		/// <summary>
		/// Инициализирует панель управления котом
		/// </summary>
		/// <param name="cardObject"></param>
		/// <returns></returns>
		private bool InitializeCatPanel (SuperCatCardObject cardObject) {
			SoundSystem.instance.PlaySoundUnscaled (Sound.ButtonClick);
			var success = InitializeCatPanel (cardObject.CurrentType);
			if (success) {
				// Choosing happens only after the panel built successfully, that is, for any type
				// except None.
				ChooseCurrentCat ();
			}

			return success;
		}
		/// <summary>
		/// Инициализирует панель управления котом
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		private bool InitializeCatPanel (SuperCatType type) {
			var none = type == SuperCatType.None;
			var setting = SuperCatSystem.instance.GetCatSetting (type);

			abilityButtonImage.enabled = !none;
			foreach (var image in currentCatImages) {
				image.enabled = !none;
			}
			catName.gameObject.SetActive (!none);

			var isCurrentCat = SuperCatSystem.instance.CurrentCatType == type;
			var catIsBuyable = SuperCatSystem.instance.CatIsBuyable (type);
			var catIsUnlocked = SuperCatSystem.instance.CatIsUnlocked (type);

			//Функции покупки нового кота
			if (catIsBuyable && ! catIsUnlocked) {
				buyButton.Initialize (type, () => {
					// The rebuild is delayed one frame, presumably so the purchase state is
					// updated before the panel is read again.
					StartCoroutine (InitializeCatPanelAfterOneFrame (type));
				});
			} else {
				// Hidden for owned cats and for cats that cannot be bought.
				buyButton.gameObject.SetActive (false);
			}

			if (!none) {
				// Remembered only for real types, so ShowSuperCatPanel and ChooseCurrentCat keep
				// the last real cat.
				currentInitializedCatType = type;

				foreach (var image in currentCatImages) {
					image.sprite = SuperCatSystem.instance.GetSuperCatSprite (type);
				}

				abilityButtonImage.sprite = SuperCatSystem.instance.GetSuperCatAbilitySprite (type);

				catName.SetKey (setting.nameLocId);
				abilityDescriptionText.SetKey (setting.abilityLocId);
				abilityCostText.text = SuperCatSystem.instance.GetCatAbilityCostInMarks (type).ToString ();
				backCityImage.sprite = SuperCatSystem.instance.GetCatCityBackground (type);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Инициализирует панель после одного фрейма
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		private IEnumerator InitializeCatPanelAfterOneFrame (SuperCatType type) {
			yield return null;
			InitializeCatPanel (type);
		}
		/// <summary>
		/// Выбирает кота для применения способностей, наличие кота увеличивается
		/// с поднятием карты
		/// </summary>
		private void ChooseCurrentCat () {
			SuperCatSystem.instance.ChooseCatAsCurrent (currentInitializedCatType);

			//перезагружаем панели
			InitializeCatPanel (currentInitializedCatType);
			// Every card refreshes its chosen marker, so only the new choice stays highlighted.
			foreach (var button in cardButtons) {
				button.Value.RecheckIsChosen ();
			}
		}

		/// <summary>
		/// Показываем панельку информации о коте
		/// </summary>
		public void ShowSuperCatPanel () {
			SuperCatSystem.instance.ShowSuperCatCardInfoPanel (currentInitializedCatType, null);
		}

	}
}
