using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;
using RenriLia;
using RenriLia.Game;

namespace RenriLia.Miscellaneous.SuperCats {
	/// <summary>
	/// Каталог котов-помощников. Содержит все карты котов-помощников
	/// характерезующие накопленные опыт и прокачку котов-помощников.
	/// </summary>
	[Serializable]
	public class SuperCatCatalog {
		/// <summary>
		/// Все карточки котов-помощников
		/// </summary>
		public SuperCatCard[] superCats;

		/// <summary>
		/// Счетчики использования каждого типа карты
		/// </summary>
		public int[] UseCatCounters;

		/// <summary>
		/// Инициализирует каталог котов-помощников
		/// </summary>
		public SuperCatCatalog () {
			// Starts empty; cards are appended one at a time by AddNewCat.
			superCats = new SuperCatCard[0];
			var catTypesCount = Enum.GetValues (typeof (SuperCatType)).Length;
			// One counter per enum value, indexed by the numeric value. This works only while the
			// enum values run 0..N-1 with no gaps.
			UseCatCounters = new int[catTypesCount];
		}

		/// <summary>
		/// Возвращает карточку кота-помощника по индексу его типа
		/// </summary>
		/// <param name="type">Тип кота-помощника</param>
		/// <returns>Карточка кота-помощника</returns>
		SuperCatCard this[SuperCatType type] {
			get {
				for (int i = 0; i < superCats.Length; i++) {
					// A linear scan; with duplicate types the first match wins. Returns null when
					// the type is absent.
					if (superCats [i].type == type) {
						return superCats [i];
					}
				}
				return null;
			}
		}
		/// <summary>
		/// Сохраняет каталог в JSON формате
		/// </summary>
		public void SaveToJSON () {
			string catalog = JsonUtility.ToJson (this, true);
			// The whole catalog is rewritten on every call, and each mutation below saves once.
			File.WriteAllText (Application.persistentDataPath + "/SuperCatCatalog.json", catalog);
		}
		/// <summary>
		/// Проверяет есть ли в каталоге карточка данного типа кота-помощника
		/// </summary>
		/// <param name="type">Тип кота-помощника</param>
		/// <returns>true если в каталоге есть карточка данного типа</returns>
		public bool Contains (SuperCatType type) {
			return ! (this [type] == null);
		}
		/// <summary>
		/// Добавляет карточку в каталог (будь что будет)
		/// </summary>
		/// <param name="type">Тип карточки котка-помощника</param>
		/// <param name="isNewCard">false - уже была даная карточка; true - карточка новая</param>
		/// <param name="count">Количество карточек для добавления</param>
		public void AddCard (SuperCatType type, SuperCatSettings settings, ref bool isNewCard, int count = 1) {
			// None never gets a card, and isNewCard stays unchanged.
			if (type == SuperCatType.None) {
				return;
			}

			//если нет такого кота, создаем ему карту
			if (!Contains (type)) {
				AddNewCat (type);
				// isNewCard is only ever set to true here, never reset, so callers must pass it in
				// as false.
				isNewCard = true;
			}

			//карта есть, добавляем ему еще несколько карт
			var card = this [type];
			card.cardCount += count;

			SaveToJSON ();
		}
		/// <summary>
		/// Добавляем использование кота
		/// </summary>
		/// <param name="type"></param>
		public void IncreaseCatTypeCount (SuperCatType type) {
			// Indexed by the enum's numeric value; a value at or beyond the array length throws.
			UseCatCounters [(int)type] += 1;
			SaveToJSON ();
		}
		/// <summary>
		/// Добавляет в каталог нового кота (кошечка!) с первой карточкой
		/// </summary>
		/// <param name="type">Тип кота-помощника</param>
		private void AddNewCat (SuperCatType type) {
			var cards = new List<SuperCatCard> (superCats);
			cards.Add (new SuperCatCard (type));
			superCats = cards.ToArray ();
		}
		/// <summary>
		/// Добавляет карточку случая из уже полученных карточек котов-помощников
		/// </summary>
		/// <param name="settings">Параметры выпадения новых карт</param>
		/// <param name="count">Количество карточек для добавления</param>
		public void AddRandomExistingCard (SuperCatSettings settings, int count = 1) {
			bool isNew = false;
			AddCard (GetRandomExistingType (), settings, ref isNew, count);
		}
		/// <summary>
		/// Получаем случайный котов-помощник из уже полученных
		/// </summary>
		/// <returns></returns>
		public SuperCatType GetRandomExistingType (bool exceptMaxCollectedCards = true) {
			var types = new List<SuperCatType> ();
			foreach (var card in superCats) {
				// Level 4 is treated as the maximum, so maxed cards are skipped by default.
				if (exceptMaxCollectedCards && card.cardLevel == 4) {
					continue;
				}
				types.Add (card.type);
			}
			if (types.Count > 0) {
				return types [UnityEngine.Random.Range (0, types.Count)];
			}
			// Returned when no card qualifies; AddCard then ignores it, so AddRandomExistingCard
			// adds nothing.
			return SuperCatType.None;
		}
		/// <summary>
		/// Возвращает количество карточек кота при полном открытии всех карточек
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public int GetCardCount (SuperCatType type) {
			var card = this [type];
			if (card != null) {
				return card.cardCount;
			}
			return 0;
		}
		/// <summary>
		/// Вычисляет имя кота-помощника использованного больше всего раз
		/// </summary>
		/// <returns></returns>
		public string GetLargerCountCatName () {
			int max = UseCatCounters.Max ();
			// Needs at least 10 uses of one type to report a favourite. For example, counts {3, 9}
			// give "None", and {12, 9} give the name at index 0.
			if (max < 10) {
				return "None";
			}
			// IndexOf returns the first maximum, so ties go to the lower enum value.
			int index = UseCatCounters.ToList ().IndexOf (UseCatCounters.Max ());
			return ((SuperCatType)index).ToString ();
		}
		/// <summary>
		/// Возвращает следующего кота по циклу
		/// </summary>
		/// <param name="startType"></param>
		/// <param name="forward"></param>
		/// <returns></returns>
		public SuperCatType GetNextCycleCat (SuperCatType startType, bool forward) {
			if (superCats.Length <= 1) {
				return startType;
			}

			// An unknown startType falls back to index 0, so stepping forward returns the second
			// card.
			int index = 0;
			for (int i = 0; i < superCats.Length; i++) {
				if (superCats [i].type == startType) {
					index = i;
				}
			}

			if (forward) {
				index++;
				// Wraps around both ends. With 3 cards, forward from index 2 goes to 0 and
				// backward from 0 goes to 2.
				if (index >= superCats.Length) {
					index = 0;
				}
			} else {
				index--;
				if (index < 0) {
					index = superCats.Length - 1;
				}
			}

			return superCats [index].type;
		}
	}
}
