/*
 * Shows a given cat's card on this object, places it at a random spot near the world origin and
 * then switches it on.
 */
using UnityEngine;
using RenriLia.Miscellaneous.SuperCats;
using RenriLia.Game;

namespace RenriLia.Graphics
{
	public class SuperCatCardFlyingObject : MonoBehaviour 
	{
		[SerializeField]
		private SuperCatCardObject cardObject = null;
		[SerializeField]
		private FlyUI flyUI = null;

		public void Send(SuperCatType type, float flyingRewardAwaitTimeBeforeFly, float flyingRewardPositionDeviation)
		{
			// The point lies within the deviation radius of the origin, with z at 0; a deviation
			// of 0 puts it exactly at the origin.
			transform.position = (Vector3)Random.insideUnitCircle * flyingRewardPositionDeviation;

			InitializeCardImage(type);

			gameObject.SetActive(true);
		}

		private void InitializeCardImage(SuperCatType type)
		{
			// False shows the card as open; with no button event, its click listeners stay
			// unchanged.
			cardObject.Initialize(type, false);
		}
		
	}
}
