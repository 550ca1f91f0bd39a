using RenriLia.Data.Localization;
using RenriLia.Data.Serializable;
using RenriLia.Game;
using RenriLia.Interface;
using System;
using System.Linq;
using UnityEngine;

namespace RenriLia.Miscellaneous.SuperCats {
	/// <summary>
	/// Настройка котов-помощников. Содержит всю информацию
	/// необходимую для котов-помощников: ее стоимость, покупку и тд
	/// </summary>
	[Serializable]
	public class SuperCatSetting {
		/// <summary>
		/// Тип котика
		/// </summary>
		[Tooltip ("Тип кота-помощника")]
		public SuperCatType type;
		/// <summary>
		/// Цена действия кота при его активации в очках
		/// </summary>
		[Tooltip ("Стоимость использования способности кота помощника в очках")]
		public int cost;
		/// <summary>
		/// Имя котика
		/// </summary>
		[Tooltip ("Локализационный идентификатор имени кота-помощника")]
		public string nameLocId;
		/// <summary>
		/// Описание способности
		/// </summary>
		[Tooltip ("Локализационный идентификатор описания способности кота-помощника")]
		public string abilityLocId;
		/// <summary>
		/// Тип покупаемости карточки кота
		/// </summary>
		[Tooltip ("Тип покупаемости карточки (нельзя купить, за рыбки, за реальную валюту)")]
		public SuperCatBuyableType buyableType;
		/// <summary>
		/// ID продукта если надо купить котика
		/// </summary>
		[Tooltip ("ID Продукта (только для покупаемых за реальную валюту котов")]
		public string productId;
		/// <summary>
		/// ID внутренней покупки котика
		/// </summary>
		[Tooltip ("Внутриигровой продукт (только для покупаемых за игровую валюту котов")]
		public ConsumableItemSettings consumableItemSettings;
	}

	/// <summary>
	/// Настройка котиков-помощников. Обертка для работы.
	/// </summary>
	[Serializable]
	public class SuperCatSettingsList {
		/// <summary>
		/// Настройки котиков
		/// </summary>
		[Tooltip ("Настройки всех котов-помощников")]
		public SuperCatSetting[] settings;

		/// <summary>
		/// Известные настройки котиков
		/// </summary>
		/// <param name="index">Тип котика в енуме</param>
		/// <returns>Настройки котика</returns>
		public SuperCatSetting this [SuperCatType index] {
			get { return settings.FirstOrDefault (e => e.type == index); }
		}
	}

	/// <summary>
	/// Настройки котов-помощников
	/// </summary>
	[CreateAssetMenu (menuName = "Game Settings/SuperCat Settings")]
	public class SuperCatSettings : ScriptableObject {
		/// <summary>
		/// Настройки котов-помощников
		/// </summary>
		[Tooltip ("Список с настройками всех котов-помощников")]
		public SuperCatSettingsList superCatSettingsList;
		/// <summary>
		/// Кривая распределения добавления нового бонуса при коте-помощнике 
		/// (использующим его взамен этой фишки)
		/// </summary>
		[Tooltip ("Кривая распределения выбора бонуса для способности Эммы (случайный бонус на случайной фишке)")]
		public AnimationCurve emmaAbilityProbabilityCurve;
		/// <summary>
		/// Количество шагов, которые Майли сделает за игрока
		/// </summary>
		[Tooltip ("Количество ходов, которые Майли сходит за игрока, при использовании ее способности")]
		public int mileyCountStepsForBot = 3;
		/// <summary>
		/// Количество шагов, на которые Иван увеличит счет
		/// </summary>
		[Tooltip ("Количество ходов, на которые Иван увеличит получаемые очки, при использовании его способности")]
		public int ivanCountStepsForDoubleScore = 5;
		/// <summary>
		/// Насколько Иван умножит очки
		/// </summary>
		[Tooltip ("Множитель во сколько раз Иван умножает получаемые очки")]
		public float ivanScoreMultiplier = 2;
		/// <summary>
		/// Количество шагов, который сработает режим бобовой кухни
		/// </summary>
		[Tooltip ("Количество ходов, сколько работает способность Хельги (бомбо-безумие)")]
		public int helgaCountStepsForBombMadness = 5;

		/// <summary>
		/// Возвращает стоимость способности кота помощника
		/// </summary>
		/// <param name="superCatType"></param>
		/// <returns></returns>
		public int GetAbilityCost (SuperCatType superCatType) {
			// Throws a null reference if the list has no entry for the type, including None unless
			// it is listed.
			return superCatSettingsList [superCatType].cost;
		}

		/// <summary>
		/// Возвращает настройку кота помощника по типу
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public SuperCatSetting GetSetting (SuperCatType type) {
			// Returns null when no entry matches, because the indexer uses FirstOrDefault.
			return superCatSettingsList [type];
		}
	}
}
