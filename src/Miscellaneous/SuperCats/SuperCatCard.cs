using System;
using UnityEngine;
using RenriLia;
using RenriLia.Game;


namespace RenriLia.Miscellaneous.SuperCats {
	/// <summary>
	/// Карта кота-помощника. Информация о текущем положении дел
	/// с использованием конкретного кота-помощника.
	/// </summary>
	[Serializable]
	public class SuperCatCard {
		/// <summary>
		/// Текущее количество данного типа кота-помощника
		/// </summary>
		public int cardCount;
		/// <summary>
		/// Текущий уровень карточки (4 - максимальный)
		/// </summary>
		public int cardLevel;
		/// <summary>
		/// Тип кота-помощника
		/// </summary>
		public SuperCatType type;

		/// <summary>
		/// Инициализирует карточку кота-помощника
		/// </summary>
		/// <param name="type">Тип кота-помощника</param>
		public SuperCatCard (SuperCatType type) {
			// A new card starts at level 1 with zero count. AddCard adds the first copy right
			// after this, so a fresh card ends up with count 1.
			this.type = type;
			this.cardCount = 0;
			this.cardLevel = 1;
		}
	}
}
