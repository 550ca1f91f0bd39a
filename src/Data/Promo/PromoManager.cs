using System;
using System.Collections.Generic;
using System.Linq;
using RenriLia.Interface;

namespace RenriLia.Data.Promo
{
    /// <summary>
    /// Keeps the runtime state of local promos in the saved promo history.
    /// </summary>
    public static class PromoManager
    {
        /// <summary>
        /// Adds the promo to the history, or replaces its entry by name; the history file is saved
        /// at once.
        /// </summary>
        public static void SaveToHistory(LocalPromoSettings settings)
        {
            Configurations.GetPromoHistory().AddOrReplace(settings);
        }

        /// <summary>
        /// Shows on the button the offer of highest weight whose conditions hold: a local promo, with
        /// its state from the history and not used or expired, or the remote one. A local promo shown
        /// for the first time becomes active and is saved, so its finish time holds across runs.
        /// </summary>
        public static void InitializePromoButton(PromoButton promoButton, LocalPromoSettings[] localPromos, DateTime now)
        {
            var history = Configurations.GetPromoHistory();
            var candidates = new List<IPromoSettings>();
            foreach (var localPromo in localPromos)
            {
                var container = history.Get(localPromo);
                if (container != null) localPromo.SetDynamicVariablesFromContainer(container);
                else localPromo.ResetDynamicParameters();
                if (!localPromo.IsUsedOrExpired) candidates.Add(localPromo);
            }
            var remotePromo = new PromoSettings();
            remotePromo.GetFromRemote();
            candidates.Add(remotePromo);
            candidates.ForEach(promo => promo.SetDateTime(now));

            var chosen = candidates.Where(promo => promo.AllConditionsIsTrue).OrderByDescending(promo => promo.Weight).FirstOrDefault();
            var chosenLocal = chosen as LocalPromoSettings;
            if (chosenLocal != null)
            {
                if (!chosenLocal.IsActive)
                {
                    chosenLocal.IsActive = true;
                    SaveToHistory(chosenLocal);
                }
                promoButton.Initialize(chosenLocal);
            }
            else if (chosen != null)
            {
                promoButton.Initialize((PromoSettings)chosen);
            }
        }
    }
}
