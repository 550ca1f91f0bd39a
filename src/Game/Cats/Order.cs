using System;
using System.Collections.Generic;
using System.Linq;
using Object = System.Object;

namespace RenriLia.Game.Cats
{
	/// <summary>
	/// Заказ.
	/// </summary>
	[Serializable]
	public class Order
	{
		/// <summary>
		/// Stores one count per food type; a repeated type is ignored by Add, so the first count
		/// given for it stays.
		/// </summary>
		private readonly Dictionary<SimpleMarkType, int> data;
		public bool isBoss;
    public bool isInvertOrder;
    public bool isBusinessCat;
    public bool isHoneyCat;
		private readonly SimpleMarkType firstType;
		public int startFirstCount;

    public bool isCakeOrder = false;
    
		/// <summary>
		/// Create new instance.
		/// </summary>
		/// <param name="orderPairs">Пары.</param>
		public Order(params OrderPair[] orderPairs)
		{
			data = new Dictionary<SimpleMarkType, int>();
			
			for (int i = 0; i < orderPairs.Length; i++)
			{
				Add(orderPairs[i]);
			}

			// The first pair defines the tracked type and the starting total; this constructor
			// fails on an empty array.
			firstType = orderPairs[0].Type;
			startFirstCount = orderPairs[0].Count;
		}
		
		/// <summary>
		/// Create new instance.
		/// </summary>
		/// <param name="orderPair">Пара.</param>
		public Order(OrderPair orderPair)
		{
			data = new Dictionary<SimpleMarkType, int>();

			Add(orderPair);
			
			firstType = orderPair.Type;
			startFirstCount = orderPair.Count;
		}
		
		/// <summary>
		/// Количество пар.
		/// </summary>
		public int Count => data.Count;

		
		/// <summary>
		/// Получить пару по индексу.
		/// </summary>
		public OrderPair this[int index] => new OrderPair(data.ElementAt(index).Key, data.ElementAt(index).Value);

		/// <summary>
		/// Добавить еду.
		/// </summary>
		/// <param name="orderPair">Еда.</param>
		public void Add(OrderPair orderPair)
		{
			if (!data.ContainsKey(orderPair.Type))
			{
				data.Add(orderPair.Type, orderPair.Count);
			}
		}

		/// <summary>
		/// Попытаться выполнить.
		/// </summary>
		/// <param name="orderPair">Порция.</param>
		/// <returns>Удалось ли лан?</returns>
		public bool Fulfill(OrderPair orderPair)
		{
			SimpleMarkType type = orderPair.Type;
			
			//кинули еду, которой нет в заказе
			if (!data.ContainsKey(type))
			{
				return false;
			}
			
			// A boss order always takes from its first type, whatever type was served; once that
			// is used up, the whole order is cleared.
			SimpleMarkType takenType = isBoss ? this.firstType : type;
			data[takenType] -= orderPair.Take(data[takenType]);
			
			//удаляем выполненную пару
			if (data[takenType] == 0)
			{
				data.Remove(takenType);

				if (isBoss)
				{
					data.Clear();
				}
			}
			
			return true;
		}

		/// <summary>
		/// Является ли заказ валидным?
		/// </summary>
		/// <param name="type">Тип еды.</param>
		/// <returns>Валиден ли заказ?</returns>
		public bool Contains(SimpleMarkType type)
		{
			return data.ContainsKey(type);
		}

		
		/// <summary>
		/// Выполнен ли заказ?
		/// </summary>
		/// <returns>Выполнен ли?</returns>
		public bool isCompleted()
		{
			return data.Count == 0;
		}

		/// <summary>
		/// Тип 0-го элемента заказа
		/// </summary>
		/// <returns>тип 0-го</returns>
		public SimpleMarkType GetFirstType()
		{
			return firstType;
		}
		
		/// <summary>
		/// Количество 0-го элемента заказа
		/// </summary>
		/// <returns>кол-во 0-го</returns>
		public int GetFirstValue()
		{
			// This returns 0 once the first type has been removed, even if other types are still
			// open.
			int value;
			return data.TryGetValue(firstType, out value) ? value : 0;
		}

		/// <summary>
		/// Получить все типы.
		/// </summary>
		/// <returns>Список типов.</returns>
		public List<SimpleMarkType> GetTypes()
		{
			return new List<SimpleMarkType>(data.Keys);
		}
	}
	/// <summary>
	/// Пара Тип.Кол-во.
	/// </summary>
	[Serializable]
	public class OrderPair
	{
		public SimpleMarkType Type;
		public int Count;

		public bool isBoss;
    public bool isInvert;
    public bool isBusinessCat;
    public bool isHoneyCat;

    public bool isCakeOrder = false;

		public int Length = 1;

		public OrderPair(SimpleMarkType type, int count, bool isBoss = false, bool isInvert = false, bool isBusinessCat = false, bool isHoneyCat = false, bool isCakeOrder = false)
		{
			Type = type;
			Count = count;
      this.isBoss = isBoss;
      this.isInvert = isInvert;
      this.isBusinessCat = isBusinessCat;
      this.isHoneyCat = isHoneyCat;
      this.isCakeOrder = isCakeOrder;
    }

		/// <summary>
		/// Забрать.. ну вы поняли.
		/// </summary>
		/// <param name="count">Сколько забрать.</param>
		/// <returns>Константу сколько забрали.</returns>
		public int Take(int count)
		{
			if (count >= Count)
			{
				int result = Count;
				Count = 0;
				return result;
			}
			
			Count -= count;
			return count;
		}
	}
}
