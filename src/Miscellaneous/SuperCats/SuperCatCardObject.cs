using RenriLia.Data.Localization;
using RenriLia.Game;
using RenriLia.Interface;
using RenriLia.Sounds;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace RenriLia.Miscellaneous.SuperCats {
	/// <summary>
	/// Представление карточки кота-помощника в каталоге котов, прикрепляется
	/// к префабу карточки и задает вид отдельной карточки
	/// </summary>
	public class SuperCatCardObject : MonoBehaviour {
		/// <summary>
		/// Задник (портрет кота)
		/// </summary>
		[SerializeField]
		private Image portraitBack = null;
		/// <summary>
		/// Кот
		/// </summary>
		[SerializeField]
		private Image portraitCat = null;
		/// <summary>
		/// Текст заголовка карточки с именем кота
		/// </summary>
		[SerializeField]
		private LocalizedText[] catNameTextes = null;
		/// <summary>
		/// Объект отображения выбранного кота
		/// </summary>
		[SerializeField]
		private GameObject chosenView = null;
		/// <summary>
		/// Объект отображения закрытых карточек
		/// </summary>
		[SerializeField]
		private GameObject closedView = null;
		/// <summary>
		/// Объект отображения закрытых для выбора карточек
		/// </summary>
		[SerializeField]
		private GameObject blockedButton = null;
		/// <summary>
		/// Цвет закрытого кота
		/// </summary>
		[SerializeField]
		private Color closedCatColor = new Color();
		/// <summary>
		/// Объект текущей карточки
		/// </summary>
		public SuperCatType CurrentType { get; private set; }
		/// <summary>
		/// Кнопка карточки
		/// </summary>
		private Button thisButton;
		/// <summary>
		/// Всегда ли cattipView выбранная 
		/// </summary>
		[SerializeField]
		private bool fullEquip = false;
		/// <summary>
		/// Инициализирует отображение карточки. Подключает представление и кнопку
		/// </summary>
		/// <param name="type">Тип кота</param>
		/// <param name="closedCat">Закрытый ли кот для показа спрайта</param>
		/// <param name="buttonEvent">Событие карточки</param>
		public void Initialize (SuperCatType type, bool closedCat = false, Func<SuperCatCardObject, bool> buttonEvent = null) {
			// Assumes a Button component on the same object; without one, the listener setup below
			// throws a null reference.
			thisButton = GetComponent<Button> ();
			CurrentType = type;
			// A type with no setting entry returns null, and setting.nameLocId below then throws.
			var setting = SuperCatSystem.instance.GetCatSetting (type);

			//для всех кошечек создаем объекты
			portraitCat.sprite = SuperCatSystem.instance.GetSuperCatSprite (type);

			//смотрю закрытый или нет кот
			if (closedCat) {
				// The closed look is set only when closedCat is true and is never reverted here,
				// so reusing a closed card for an open cat keeps the tint.
				portraitCat.color = closedCatColor;
				closedView.SetActive (true);
				chosenView.SetActive (false);
			}

			if (blockedButton != null) {
				blockedButton.SetActive(closedCat);
			}

			portraitBack.sprite = SuperCatSystem.instance.GetBackgroundSprite (type);

			//задаем кота (имя кота получаем из Locale)
			foreach (var nameText in catNameTextes) {
				nameText.SetKey (setting.nameLocId);
			}

			if(fullEquip) {
				// Cards with fullEquip show their chosen state right after setup.
				RecheckIsChosen();
			}

			//обрабатываем события
			if (buttonEvent != null) {
				//сбрасываем старые события
				thisButton.onClick.RemoveAllListeners ();
				//выставляем кнопку
				thisButton.onClick.AddListener (() => {
					// The bool the callback returns is ignored.
					buttonEvent.Invoke (this);
				});
			}
		}
		/// <summary>
		/// Воспроизводит звук выбора карточки
		/// </summary>
		public void ButtonClickSound () {
			SoundSystem.instance.PlaySoundUnscaled (Sound.ButtonClick);
		}
		/// <summary>
		/// Проверяет, является ли эта карточка выбранной
		/// </summary>
		public void RecheckIsChosen () {
			var chosen = SuperCatSystem.instance.CurrentCatType == CurrentType;
			chosenView.SetActive (chosen);
			// Passes !chosenView, a GameObject-to-bool test, not !chosen. The closed view
			// therefore stays off whenever chosenView exists.
			closedView.SetActive (!chosenView);
		}
	}
}
