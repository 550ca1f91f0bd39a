/*
 * Places the ad element at a randomly chosen configured point each time it is enabled. Its click
 * handler raises a static OnClick event and records the press with Unity Analytics, and also with
 * Firebase when the debug setting allows it.
 */
using RenriLia.Data;
using RenriLia.Debug;
using RenriLia.Game;
using RenriLia.Miscellaneous;
using System;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

namespace RenriLia.Services
{
    public class AdFish : AdDependentElement
    {
        public static event Action OnClick;
        public AdPositionPoint[] positionsToPlace;

        public override void Enable()
        {
            // Random.Range with int arguments excludes the upper bound, so the index is always
            // between 0 and Length - 1.
            gameObject.transform.position = positionsToPlace[UnityEngine.Random.Range(0, positionsToPlace.Length)].transform.position;
            base.Enable();
        }

        public override void Disable()
        {
            base.Disable();
        }

        public void LogClickEvent()
        {
            // A static event with no subscribers is null, so it is checked before invoking.
            if (OnClick != null)
                OnClick.Invoke();

            Analytics.CustomEvent(AnalyticsEventType.FishRewardAdButtonPress.ToString());
            // The current city is attached as the event's only parameter.
            if (DebugControlled.settings.enableLogEvents)
                FirebaseSystem.instance.LogEvent(AnalyticsEventType.FishRewardAdButtonPress, new AnalyticsParameters.OpenParameter[] { new AnalyticsParameters.CityParameter(CitySelecter.instance.CurrentCity).AsParameter() });
        }
    }
}
