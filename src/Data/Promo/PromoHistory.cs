/*
 * Persists per-player promo state as an array of LocalPromoContainer entries keyed by PromoName.
 * Every successful change rebuilds the array and rewrites PromoHistory.json under
 * Application.persistentDataPath through JsonUtility.
 */
using System.IO;
using System.Linq;
using RenriLia.Data.Serializable;
using RenriLia.Miscellaneous.DailyReward;
using UnityEngine;
using RenriLia.Services;

namespace RenriLia.Data.Promo
{
    [System.Serializable]
    public class PromoHistory
    {
        public LocalPromoContainer[] PromoContainers;

        public PromoHistory()
        {
            // Starts with an empty array so the lookups never meet a null array.
            PromoContainers = new LocalPromoContainer[0];
        }

        public void SaveToJSON()
        {
            // Overwrites the whole file with indented JSON on each call.
            File.WriteAllText(Application.persistentDataPath + "/PromoHistory.json", JsonUtility.ToJson(this, true));
        }

        /// <summary>
        /// Returns false and writes nothing when a container with the same PromoName already
        /// exists, so names stay unique.
        /// </summary>
        public bool Add(LocalPromoSettings settings)
        {
            if (PromoContainers.FirstOrDefault(element => element.PromoName == settings.PromoName) == null)
            {
                var newList = PromoContainers.ToList();
                newList.Add(new LocalPromoContainer(settings));
                PromoContainers = newList.ToArray();
                SaveToJSON();
                return true;
            }
            return false;
        }

        public bool Remove(LocalPromoSettings settings)
        {
            var container = PromoContainers.FirstOrDefault(x => x.PromoName == settings.PromoName);
            if (container != null)
            {
                var tempList = PromoContainers.ToList();
                tempList.Remove(container);
                PromoContainers = tempList.ToArray();
                SaveToJSON();
                return true;
            }
            return false;
        }

        public LocalPromoContainer Get(LocalPromoSettings settings)
        {
            return PromoContainers.FirstOrDefault(x => x.PromoName == settings.PromoName);
        }

        /// <summary>
        /// Returns the most recently appended entry. AddOrReplace keeps a replaced entry in its old
        /// position, so replacing does not change this result.
        /// </summary>
        public string GetLastPromoName()
        {
            return PromoContainers.Length > 0 ? PromoContainers[PromoContainers.Length - 1].PromoName : string.Empty;
        }

        /// <summary>
        /// Replaces the container in place with a fresh snapshot of the settings when the name
        /// matches; otherwise appends one. Either way the file is rewritten.
        /// </summary>
        public void AddOrReplace(LocalPromoSettings localPromoSetting)
        {

            for (int i = 0; i < PromoContainers.Length; i++)
            {
               
                if (PromoContainers[i].PromoName == localPromoSetting.PromoName)
                {
                    PromoContainers[i] = new LocalPromoContainer(localPromoSetting);
                    SaveToJSON();
                    return;
                }
            }
            var newList = PromoContainers.ToList();
            newList.Add(new LocalPromoContainer(localPromoSetting));
            PromoContainers = newList.ToArray();
            SaveToJSON();        
        }
    }
}
