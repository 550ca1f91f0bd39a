/*
 * Presents a group of cats as one visitor. visitorMain holds the order, transform, plate and
 * counter text, and those properties forward to it. otherVisitors get the same order but no plate,
 * and mirror its feeding, sprite animations and awaited meals. Leaving is driven by visitorMain,
 * and handlers added to OnVisitorLeft are attached to every inner visitor.
 */
using System.Collections;
using RenriLia.Data;
using RenriLia.Data.Serializable;
using UnityEngine;
using UnityEngine.UI;

namespace RenriLia.Game.Cats
{
	public class BirthdayVisitor : Visitor
	{
		public Visitor visitorMain;
		[SerializeField] private Visitor[] otherVisitors;
		
		[SerializeField] private RuntimeAnimatorController birthdayVisitorAnimatorController;
		public override Order order => visitorMain.order;

		public override Transform thisTransform
		{
			get => visitorMain.thisTransform;
			set => visitorMain.thisTransform = value;
		}
		public override Plate plate
		{
			get => visitorMain.plate;
			set => visitorMain.plate = value;
		}

		public override Text orderCounterText
		{
			get => visitorMain.orderCounterText;
			set => visitorMain.orderCounterText = value;
		}
		
		public override void Inititalize(Order order, Plate plate, VisitorSpritesPackage customSprites = null)
		{
			// Only the main cat gets the birthday sprites and sorting order 2. The others share
			// the order but have a null plate, and their order bubble and paws are hidden.
			visitorMain.Inititalize(order, plate, SpritesManager.GetBirthdayCatSpritesPackage());

			visitorMain.SetSortingOrder(2);
			foreach (Visitor visitor in otherVisitors)
			{
				visitor.Inititalize(order, null);
				visitor.HideOrderBubble();
				visitor.HidePaws();
			}
		}

		public override void OnFlyingFoodReachedAction(GameObject flyGameObject, SimpleMarkType type)
		{
			visitorMain.OnFlyingFoodReachedAction(flyGameObject, type);

			for (int i = 0; i < otherVisitors.Length; i++)
			{
				Visitor visitor = otherVisitors[i];
				visitor.OnFlyingFoodReachedAction(flyGameObject, type);
			}
		}

		public override bool Feed(OrderPair meal)
		{
			// The same meal object is passed to every inner visitor in turn. The group leaves, and
			// the call returns true, once the main cat is fed or has no order.
			visitorMain.Feed(meal);

			for (int i = 0; i < otherVisitors.Length; i++)
			{
				Visitor visitor = otherVisitors[i];
				visitor.Feed(meal);
			}
			
			if (visitorMain.isFed() || visitorMain.order == null)
			{
				StartCoroutine(Leave());
				return true;
			}

			return false;
		}
		
		public override void FeedAnimate()
		{
			visitorMain.FeedAnimate();

			for (int i = 0; i < otherVisitors.Length; i++)
			{
				Visitor visitor = otherVisitors[i];
				visitor.FeedAnimate();
			}
		}
		
		public override void PlaceOrderCounterText()
		{
			visitorMain.PlaceOrderCounterText();
		}
		
		public override void ResetWaitStepNumber()
		{
			// Only the main cat's wait counter is reset, which is the one seen through this
			// visitor.
			visitorMain.ResetWaitStepNumber();
		}
		
		public override void SadAnimate()
		{
			visitorMain.SadAnimate();

			for (int i = 0; i < otherVisitors.Length; i++)
			{
				Visitor visitor = otherVisitors[i];
				visitor.SadAnimate();
			}
		}

		public override bool isNeeds(SimpleMarkType typeOfMeal)
		{
			return visitorMain.isNeeds(typeOfMeal);
		}

		/// <summary>
		/// Bar subscribes through this accessor, so its handler fires for the main cat and for each
		/// other cat.
		/// </summary>
		public override event VisitorLeft OnVisitorLeft
		{
			add
			{
				visitorMain.OnVisitorLeft += value;
				for (int i = 0; i < otherVisitors.Length; i++)
				{
					Visitor visitor = otherVisitors[i];
					visitor.OnVisitorLeft += value;
				}
			}
			remove
			{
				visitorMain.OnVisitorLeft -= value;
				for (int i = 0; i < otherVisitors.Length; i++)
				{
					Visitor visitor = otherVisitors[i];
					visitor.OnVisitorLeft -= value;
				}
			}
		}

		public override GameObject AwaitingFlyingMeal
		{
			get => visitorMain.AwaitingFlyingMeal;
			set
			{
				visitorMain.AwaitingFlyingMeal = value;
				for (int i = 0; i < otherVisitors.Length; i++)
				{
					Visitor visitor = otherVisitors[i];
					visitor.AwaitingFlyingMeal = value;
				}
			}
		}
		protected override IEnumerator Leave()
		{
			isLeaving = true;
			isAwaiting = true;
			// Marks this wrapper as leaving and awaiting, waits until the main cat stops leaving,
			// then waits out the leave animation before clearing the flag.
			while (visitorMain.isLeaving)
			{
				yield return null;
			}
			yield return WaitInstructions.WaitLeaveAnimation;
			isLeaving = false;
		}
	}
}
